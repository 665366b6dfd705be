/*
 * Chooses a tint from a Button's color at start and pushes it to the ChangeColor component on each
 * direct child. The Button defaults to the one on the grandparent.
 */
using UnityEngine;
using InBetween;

public class ChangeColorManager : MonoBehaviour
{
	public Button button;

	public Color blueColor = new Color(72f / 255f, 180f / 255f, 1f, 1f);
	public Color redColor = new Color(1f, 0f, 0f, 1f);
	public Color yellowColor = new Color(1f, 1f, 0f, 1f);

	[HideInInspector]
	public Color currentColor = Color.white;

	void Start()
	{
		if(button == null && transform.parent.parent.gameObject.GetComponent<Button>())
		{
			button = transform.parent.parent.gameObject.GetComponent<Button>();
		}

		// Colors other than the three listed leave currentColor at white, which is still pushed.
		switch(button.color)
		{
			case Button.Color.Blue:
				currentColor = blueColor;
				break;
			case Button.Color.Red:
				currentColor = redColor;
				break;
			case Button.Color.Yellow:
				currentColor = yellowColor;
				break;
		}

		ChangeColorScriptValues();
	}

    private void ChangeColorScriptValues()
    {
        //Loops through the childs
        for (int i = 0; i < transform.childCount; i++)
        {
            // GetChild visits direct children only. Assigning color goes through the ChangeColor
            // setter, which recomputes its summed color.
            Transform child = transform.GetChild(i);

            //If the child has a changeColor - assign the new color to it.
            if (child.GetComponent<ChangeColor>())
            {
                ChangeColor c = child.GetComponent<ChangeColor>();
                c.color = currentColor;
            }
        }
    }
}
