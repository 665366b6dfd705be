/*
 * Debug overlay that, on each GUI pass, shows the first joystick's name, the on or off state of
 * joystick buttons 0 to 15 with a controller label for each, and the raw values of both
 * thumbsticks.
 */
using UnityEngine;

public class GetPS3Mapping : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// OnGUI may run several times per frame, and each pass redraws every label from the current
	/// input state.
	/// </summary>
	void OnGUI () {
		
		// With no joystick connected, the name is shown as none.
		string[] joysticks = Input.GetJoystickNames();
		// Only the first reported name is shown, though the button checks below read any joystick.
		GUI.Label(new Rect(20,20,400,20), "Active Joystick: " + (joysticks.Length > 0 ? joysticks[0] : "none") + ".");
		
		// Each label is 20 pixels tall, so yOffset moves down by 20 after each row, starting below
		// the name row at 20.
		float yOffset = 40;
		// labelCount is the button number printed in each row, kept in step with the
		// JoystickButton key that row checks.
		int labelCount=0;
		
		// JoystickButton0 to JoystickButton15 read that button on any connected joystick, not only
		// the first one.
		if(Input.GetKey(KeyCode.JoystickButton0))
		{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: Select");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: Select");
		}
		// Every block ends by moving down one row and advancing the printed number, so adding or
		// removing a block keeps rows and numbers aligned.
		yOffset += 20;
		labelCount++;

		if(Input.GetKey(KeyCode.JoystickButton1))
		{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: Left Joystick Press");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: Left Joystick Press");
		}
		yOffset += 20;
		labelCount++;
		
		if(Input.GetKey(KeyCode.JoystickButton2))
		{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: Right Joystick Press");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: Right Joystick Press");
		}
		yOffset += 20;	
		labelCount++;
		
		// The text after the colon is a fixed label for that button index on this controller
		// layout. Only the key check decides on or off.
		if(Input.GetKey(KeyCode.JoystickButton3))
		{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: Start");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: Start");
		}
		yOffset += 20;	
		labelCount++;
		
		if(Input.GetKey(KeyCode.JoystickButton4))
		{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: D-Pad Up");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: D-Pad Up");
		}
		yOffset += 20;
		labelCount++;
		
		if(Input.GetKey(KeyCode.JoystickButton5))
		{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: D-Pad Right");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: D-Pad Right");
		}
		yOffset += 20;
		labelCount++;
		
		if(Input.GetKey(KeyCode.JoystickButton6))
		{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: D-Pad Down");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: D-Pad Down");
		}
		yOffset += 20;
		labelCount++;
		
		if(Input.GetKey(KeyCode.JoystickButton7))
		{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: D-Pad Left");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: D-Pad Left");
		}
		yOffset += 20;
		labelCount++;
		
		if(Input.GetKey(KeyCode.JoystickButton8))
		{
			// Triggers are read here as digital buttons, so only pressed or not pressed is shown.
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: Left Trigger");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: Left Trigger");
		}
		yOffset += 20;
		labelCount++;
		
		if(Input.GetKey(KeyCode.JoystickButton9))
		{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: Right Trigger");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: Right Trigger");
		}
		yOffset += 20;
		labelCount++;
		
		if(Input.GetKey(KeyCode.JoystickButton10))
		{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: Left Bumper");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: Left Bumper");
		}
		yOffset += 20;
		labelCount++;
		
		if(Input.GetKey(KeyCode.JoystickButton11))
		{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: Right Bumper");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: Right Bumper");
		}
		yOffset += 20;
		labelCount++;
		
		// Buttons 12 to 15 each list three alternative names for one face button.
		if(Input.GetKey(KeyCode.JoystickButton12))
		{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: Green / Triangle / Upward");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: Green / Triangle / Upward");
		}
		yOffset += 20;
		labelCount++;
		
		if(Input.GetKey(KeyCode.JoystickButton13))
		{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: Red / Circle / Rightward");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: Red / Circle / Rightward");
		}
		yOffset += 20;
		labelCount++;
		
		if(Input.GetKey(KeyCode.JoystickButton14))
		{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: Blue / X / Downward");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: Blue / X / Downward");
		}
		yOffset += 20;
		labelCount++;
		
		// Button 15 is the last one checked, so higher joystick buttons are not shown.
		if(Input.GetKey(KeyCode.JoystickButton15))
		{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " on: Pink / Square / Leftward");
		}else{
			GUI.Label(new Rect(20,yOffset, 500,20), "Joy button " + labelCount + " off: Pink / Square / Leftward");
		}
		yOffset += 20;
		labelCount++;
		
		// Axes are looked up by name in the project's input settings, so these names must be
		// defined there. GetAxisRaw returns values without smoothing.
		GUI.Label(new Rect(20,yOffset, 500,20), "Left Thumbstick: " + Input.GetAxisRaw("L_XAxis_0") + "," + Input.GetAxisRaw("L_YAxis_0"));
		yOffset += 20;
		
		// No offset is added after this row because nothing is drawn below it.
		GUI.Label(new Rect(20,yOffset, 500,20), "Rite Thumbstick: " + Input.GetAxisRaw("R_XAxis_0") + "," + Input.GetAxisRaw("R_YAxis_0"));

	}
}
