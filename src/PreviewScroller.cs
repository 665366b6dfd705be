/*
 * Each physics step, forces the ScrollRect's horizontal position to this field, which starts
 * centred at 0.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreviewScroller : MonoBehaviour {

	public float horizontalNormalizedPosition;

	ScrollRect scroller;

	void Awake()
	{
		scroller = GetComponent<ScrollRect> ();

		horizontalNormalizedPosition = 0.5f;
	}

	void FixedUpdate()
	{
		scroller.horizontalNormalizedPosition = horizontalNormalizedPosition;
	}
}
