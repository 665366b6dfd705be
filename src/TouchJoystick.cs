using UnityEngine;

/// <summary>
/// Screen joystick implementation that returns analog x and y values.
/// </summary>
public class TouchJoystick : ScreenJoystick
{
	[Range(0,5), Tooltip("How far the stick image can move from the base [in inches]")]
	public float stickRadius = 0.02f;
	[Tooltip("The distance of the finger to the base at which the base starts to follow the finger [in inches]"), Range(0,10)]
	public float baseFollowRadius = 1.0f;

	[Range(0,0.9f)]
	public float deadZone = 0;

	[Tooltip("If output is digital, then only 1, 0 and -1 are possible outputs.")]
	public bool digitalOutput = false;


	private float stickRadiusPixels;
	private float baseFollowRadiusPixels;

	/// <summary>
	/// The radii are cached in pixels, so screenPPI must already be set. Awake sets it, and Awake
	/// runs before OnEnable.
	/// </summary>
	private void OnEnable()
	{
		CachePixelRadius();
	}

	private void OnValidate()
	{
		CachePixelRadius();
	}

	private void CachePixelRadius()
	{
		stickRadiusPixels = stickRadius * screenPPI;
		baseFollowRadiusPixels = baseFollowRadius * screenPPI;
	}

	protected override void UpdateTouch(Touch touch)
	{
		Vector2 relativePosition = touch.position - (Vector2)baseGfx.transform.position;

		output.x = DistanceToOutputValue(relativePosition.x);
		output.y = DistanceToOutputValue(relativePosition.y);

		// The base is dragged along so it stays baseFollowRadiusPixels behind the finger. It is
		// not moved if that would put it outside the touch zone.
		if (relativePosition.magnitude > baseFollowRadiusPixels) //Is the origin too far from the finger? => move the joystick closer to the finger
		{
			//To what position do we need to move the base?
			Vector3 newBasePosition = touch.position - (relativePosition.normalized * baseFollowRadiusPixels);
			if (touchZone.Contains(newBasePosition))
			{
				baseGfx.transform.position = newBasePosition;
			}
		}
		
		if (relativePosition.magnitude > stickRadiusPixels) //Can't go further than radius
		{
			relativePosition.Normalize();
			relativePosition *= stickRadiusPixels;
		}

		// The stick image is capped at stickRadiusPixels. The output was calculated before that
		// cap, but it is clamped later by DistanceToOutputValue.
		stickGfx.transform.position = (Vector2)baseGfx.transform.position + relativePosition;
	}

	/// <param name="distance">Positive or negative distance from the base gfx.</param>
	/// <returns>Output value between 0 or 1 by default. 0,1 or -1 if setting "Digital Output" is enabled.</returns>
	private float DistanceToOutputValue(float distance)
	{
		//Convert to 0,1 scale
		distance /= stickRadiusPixels;

		if (digitalOutput)
			distance = Mathf.Sign(distance) * (Mathf.Abs(distance) > deadZone ? 1f : 0f); //If the distance is greater than the dead zone, then it's 1, else 0. Keep in mind the sign
		else
			distance = Mathf.Sign(distance) * Mathf.Clamp01((Mathf.Abs(distance) - deadZone) / (1f - deadZone)); //Remap to account for dead zone

		return distance;
	}
}
