using UnityEngine;

public class ResponsiveJoystick : ScreenJoystick {
	private const float c_stickRadius = 0.24f; // used for gfx movement (inches)
	
	[Tooltip("How much the finger must be moved to activate a new direction along the currently active axis [in inches].")]
	[Range(0,5)]
	public float reactionDistanceActiveAxis = 0.015f;
	[Range(0,5)]
	[Tooltip("How much the finger must be moved to activate a new direction along a different axis [in inches].")]
	public float reactionDistanceInactiveAxis = 0.05f;

	/// <summary>
	/// Pixel position that movement is measured from, in touch coordinates.
	/// </summary>
	Vector2 originPosition;	// we activate when we detect a movement from here in some direction
	float reactionDistanceX;	// along x
	float reactionDistanceY;	// along y
	
	protected override void BeginTouch(Touch touch) {
		output = Vector2.zero;
		originPosition = touch.position;
		reactionDistanceX = reactionDistanceActiveAxis;
		reactionDistanceY = reactionDistanceActiveAxis;
		ShowJoystick(touch.position);
	}

	/// <summary>
	/// Distances are in inches; multiplying by screenPPI gives pixels. Example: 0.05 in at 400 PPI
	/// is 20 px.
	/// </summary>
	protected override void UpdateTouch(Touch touch) {
		// While the finger keeps moving the way the output points, the origin follows it, so a
		// reversal reacts after the threshold from the turning point.
		if(output.x*touch.deltaPosition.x>0) {
			// if the user is moving in the same x direction as earlier output, move the origin point to support input drag
			originPosition.x = touch.position.x;
		} else if(Mathf.Abs(originPosition.x-touch.position.x)>reactionDistanceX*screenPPI) {
			// we switch output direction. move the origin to the current finger position to restart the calculation.
			output.x = Mathf.Sign(touch.position.x-originPosition.x);
			// Only one axis is active at a time; switching to x clears y.
			output.y = 0;
			originPosition = touch.position;
			// decrease the activity distance limit
			reactionDistanceX = reactionDistanceActiveAxis;
			// Changing axes needs the larger inactive distance, which keeps a slightly diagonal
			// drag from flipping between axes.
			reactionDistanceY = reactionDistanceInactiveAxis;
		}
		if(output.y*touch.deltaPosition.y>0) {
			// if the user is moving in the same y direction as earlier output, move the origin point to support input drag
			originPosition.y = touch.position.y;
		} else if(Mathf.Abs(originPosition.y-touch.position.y)>reactionDistanceY*screenPPI) {
			// we switch output direction. move the origin to the current finger position to restart the calculation.
			output.x = 0;
			output.y = Mathf.Sign(touch.position.y-originPosition.y);
			originPosition = touch.position;
			// decrease the activity distance limit
			reactionDistanceX = reactionDistanceInactiveAxis;
			reactionDistanceY = reactionDistanceActiveAxis;
		}
		// visual feedback
		baseGfx.transform.position = originPosition;
		// The stick graphic sits 0.24 inches from the origin in the output direction.
		stickGfx.transform.position = originPosition+output*c_stickRadius*screenPPI;
	}
}
