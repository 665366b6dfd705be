/*
 * A button that, unless the level menu is mid-swipe, loads the level of the selected button in the
 * active chapter. It keeps the last awakened instance in a static field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Button))]
public class LoadLevelFromSelected : MonoBehaviour 
{
	public static LoadLevelFromSelected instance;

	void Awake()
	{
		Button btn = GetComponent<Button> ();

		btn.onClick.AddListener(Click);

		instance = this;
	}

	void Click()
	{
		if (!UILevelMenu.swiping) {
			SelectorButton btn = UILevelMenu.GetSelectedButtonFromActiveChapter ();

			if(btn != null)
				btn.LoadLevel ();

		}
			
	}

	void Update () 
	{
	}


}
