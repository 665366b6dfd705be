using UnityEngine;

/// <summary>
/// Screen joystick implementation that returns digital values (-1, 0, 1 or -1, 0) depending on swipe direction.
/// </summary>
public class SwipeJoystick : ScreenJoystick
{
	[Range(0,5), Tooltip("The minimum distance in the chosen direction for a swipe to register [in inches]")]
	public float minSwipeDistance = 0.08f;

	/// <summary>
	/// The chosen direction must have a value that is higher than the second highest direction multiplied by this constant.
	/// </summary>
	[Tooltip("The chosen direction must have a value that is higher than the second highest direction multiplied by this constant.")]
	public float minConfidence = 2; 

	/// <summary>
	/// Once a swipe registers, the finger is released, so holding one drag gives a single swipe and
	/// a new touch is needed for the next one.
	/// </summary>
	protected override void UpdateTouch(Touch touch)
	{
		if (ActivateSwipe(touch.position))
			currentFingerId = -1; //Set finger to INACTIVE
	}
    protected override void EndTouch(Touch touch)
    {
        ActivateSwipe(touch.position, true);
    }

	/// <summary>
	/// Example at 300 PPI with the default 0.08 in: the drag must reach 24 px on its larger axis.
	/// With minConfidence 2, a drag of (30,10) registers, but (30,20) keeps waiting.
	/// </summary>
	private bool ActivateSwipe(Vector2 touchPosition, bool touchEnded = false)
	{
		Vector2 difference = touchPosition - (Vector2)baseGfx.transform.position;

		//Check min swipe distance
		float biggestSide = Mathf.Max(Mathf.Abs(difference.x), Mathf.Abs(difference.y)); 
		float smallestSide = Mathf.Min(Mathf.Abs(difference.x), Mathf.Abs(difference.y));
		if (biggestSide < minSwipeDistance * screenPPI) return false;

		//Check confidence if touch has not ended yet
		if (!touchEnded && biggestSide < minConfidence * smallestSide) return false;

		//Check direction
		if (Mathf.Abs(difference.x) > Mathf.Abs(difference.y))
			output = new Vector2(1f * Mathf.Sign(difference.x), 0f);
		else
			output = new Vector2(0f, 1f * Mathf.Sign(difference.y));

		return true;
	}
}
