/*
 * Chapter indicator for the content slider. It dims when inactive, shows progress on a slider, and
 * can be disabled, which shows an overlay image and blocks progress updates.
 */
using ContentSlider;
using UnityEngine;
using UnityEngine.UI;
using Slider = UnityEngine.UI.Slider;

public class ChapterIndicator : ContentSlider.Indicator
{
	private CanvasGroup canvasGroup;
	private Slider slider;
	private GameObject image;

	public float activeOpacity = 1f;
	public float inactiveOpacity = 0.2f;

    [HideInInspector]
    public bool m_enabled = true;

    public override void Awake()
	{
		// Expects the first child to hold the CanvasGroup and Slider, and that child's third child
		// to be the overlay image.
		Transform t = transform.GetChild(0);
		canvasGroup = t.GetComponent<CanvasGroup> ();
		slider = t.GetComponent<Slider> ();
        image = t.GetChild(2).gameObject;

        base.Awake();
	}

    public void SetDisabled(bool value)
    {
        // Disabling zeroes the slider at the same time as the progress setter is locked, so a
        // disabled chapter reads 0.
        m_enabled = !value;
        image.SetActive(value);

        if (value == true)
        {
            slider.normalizedValue = 0f;
        }
    }

	public float progress
	{
		get { return slider.normalizedValue; }
		set {
                if(m_enabled == true)
                {
                    slider.normalizedValue = value;
                }
            }
	}

	public override void M_SetActive(bool active)
	{
		base.M_SetActive (active);

		if (active) {		
			canvasGroup.alpha = activeOpacity;
		}
		else {
			canvasGroup.alpha = inactiveOpacity;
		}
	}

	public override void Click()
	{
		// Clicking selects this indicator's chapter by its index.
		elementManager.SetVerticalIndex (index);
	}
}
