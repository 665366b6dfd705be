/*
 * Routes named input queries either to custom axes and buttons, built from keys, gamepad mappings
 * and on-screen joysticks, or to Unity's own Input for names not registered here. All state is
 * static. The first query through the private instance property runs SetupControls, creates a
 * persistent InputManager object and polls once. After that, the object's Update polls every axis
 * and button each frame. Queries only read values stored by the last poll, so several calls in one
 * frame agree, and while disabled every query returns false or zero without creating the object.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

//Creates an object called 'InputManager' in the scene and define default keys for the
//most common actions.
public class InputManager : MonoBehaviour {
	//Find all joysticks in the scene and store them so we can enable/disable them when desired
	private static ScreenJoystick leftScreenJoystick;
	/// <summary>
	/// Both sticks are captured once by SetupControls. Either stays null if no matching stick was
	/// in the scene then, and the enable and disable calls skip a null one.
	/// </summary>
	private static ScreenJoystick rightScreenJoystick;
	private static InputManager _instance;
	/// <summary>
	/// Makes SetupControls run its body only once, since nothing shown resets it, so the call from
	/// the instance property does nothing after Startup's call.
	/// </summary>
	private static bool controlsSetup = false;
	private static bool bEnabled = true; //when disabled, this class won't reply to any input calls
	/// <summary>
	/// Axes and buttons are looked up by the same names, and GetButton and GetButtonDown check
	/// buttons first, so a button hides an axis of the same identifier.
	/// </summary>
	private static Dictionary<string,CustomAxis> axes = new Dictionary<string,CustomAxis>();
	private static Dictionary<string,CustomButton> buttons = new Dictionary<string,CustomButton>();
	private static ControllerInspector controllerInspector = new ControllerInspector();
	/// <summary>
	/// Replaces any axis already stored under this identifier. A clash with a button name only logs
	/// a warning, and both entries are kept.
	/// </summary>
	public static void AddCustomAxis(string identifier, CustomAxis axis) {
		axes[identifier] = axis;
		if(buttons.ContainsKey(identifier)) {
			Debug.LogWarning("InputManager: A custom axis and custom button with the same identifier were defined.");
		}
	}
	public static void AddCustomButton(string identifier,CustomButton button) {
		buttons[identifier] = button;
		if(axes.ContainsKey(identifier)) {
			Debug.LogWarning("InputManager: A custom axis and custom button with the same identifier were defined.");
		}
	}
	/// <summary>
	/// Resolves in order: a custom button that is held, then a custom axis whose raw value is not
	/// zero (raw -0.3 counts as pressed), then Unity's Input.GetButton with the identifier as an
	/// input-manager name.
	/// </summary>
	public static bool GetButton(string identifier) {
		if(!bEnabled || instance == null) {
			return false;
		}
		CustomButton customButton;
		buttons.TryGetValue(identifier,out customButton);
		if(customButton!=null) {
			return customButton.isPressed;
		}
		CustomAxis customAxis;
		axes.TryGetValue(identifier,out customAxis);
		if(customAxis!=null) {
			return !Mathf.Approximately(customAxis.GetValueRaw(),0);
		}
		return Input.GetButton(identifier);
	}
	/// <summary>
	/// A custom axis counts as pressed down only on the poll where its raw value crosses 0.75 in
	/// either direction, e.g. 0.5 to 1 or 0 to -0.8.
	/// </summary>
	public static bool GetButtonDown(string identifier) {
		if(!bEnabled || instance == null) {
			return false;
		}
		CustomButton customButton;
		buttons.TryGetValue(identifier, out customButton);
		if(customButton!=null) {
			return customButton.wasPressedThisFrame;
		}
		CustomAxis customAxis;
		axes.TryGetValue(identifier, out customAxis);
		if(customAxis!=null) {
			return customAxis.PassedThreshold(0.75f)!=0;
		}
		return Input.GetButtonDown(identifier);
	}
	/// <summary>
	/// Returns the smoothed value. Unlike the button queries there is no fallback to Unity's Input,
	/// so an unregistered name logs a warning and yields 0.
	/// </summary>
	public static float GetAxis(string identifier) {
		if(!bEnabled || instance == null) {
			return 0;
		}
		CustomAxis customAxis;
		axes.TryGetValue(identifier,out customAxis);
		if(customAxis!=null) {
			return customAxis.GetValue();
		}
		Debug.LogWarning("InputManager: Axis '"+identifier+"' is not set up.");
		return 0;
	}
	public static float GetAxisRaw(string identifier) {
		if(!bEnabled || instance == null) {
			return 0;
		}
		CustomAxis customAxis;
		axes.TryGetValue(identifier, out customAxis);
		if(customAxis!=null) {
			return customAxis.GetValueRaw();
		}
		Debug.LogWarning("InputManager: Axis '"+identifier+"' is not set up.");
		return 0;
	}
	/// <summary>
	/// Yields 1 or -1 only on the poll where the raw value crosses +threshold or -threshold,
	/// otherwise 0.
	/// </summary>
	public static int GetAxisDown(string identifier, float threshold = 0.9f) {
		if(!bEnabled || instance == null) {
			return 0;
		}
		CustomAxis customAxis;
		axes.TryGetValue(identifier, out customAxis);
		if(customAxis!=null) {
			return customAxis.PassedThreshold(threshold);
		}
		Debug.LogWarning("InputManager: Axis '"+identifier+"' is not set up.");
		return 0;
	}
	/// <summary>
	/// Zeroes each axis's smoothed value and velocity but keeps its raw value, so the next poll
	/// eases up from 0 again. This runs even while input is disabled.
	/// </summary>
	public static void ResetSmoothing() {
		foreach(var kvp in axes) {
			kvp.Value.ResetSmoothing();
		}
	}
	/// <summary>
	/// Called once per frame from Update and once when the instance is created. Each axis moves its
	/// raw value into previousRawValue here, and threshold crossings compare against that.
	/// </summary>
	private static void StaticUpdate() {
		controllerInspector.Update();
		foreach(var kvp in axes) {
			kvp.Value.Update();
		}
		foreach(var kvp in buttons) {
			kvp.Value.Update();
		}
	}
	public static void Enable() {
		bEnabled = true;
	}
	public static void Disable() {
		bEnabled = false;
	}
	
	/// <summary>
	/// A disabled stick also stops feeding its axes, because CustomAxis.Update skips sticks that
	/// are not enabled.
	/// </summary>
	public static void EnableScreenJoysticks()
	{
		if(leftScreenJoystick != null)
		{
			leftScreenJoystick.enabled = true;
		}
		if(rightScreenJoystick != null)
		{
			rightScreenJoystick.enabled = true;
		}
	}
	
	public static void DisableScreenJoysticks()
	{
		if(leftScreenJoystick != null)
		{
			leftScreenJoystick.enabled = false;
		}
		if(rightScreenJoystick != null)
		{
			rightScreenJoystick.enabled = false;
		}
	}


	/// <summary>
	/// Has to run after the scene's ScreenJoysticks exist, because they are looked up only on the
	/// first call, and sticks added later are never wired to an axis.
	/// </summary>
	public static void SetupControls() {
		if(controlsSetup) {
			return;
		}
		controlsSetup = true;
		
		//Find all joysticks in the scene and store them so we can enable/disable them when desired
		ScreenJoystick[] screenJoysticks = FindObjectsOfType<ScreenJoystick>();
		// Any stick not on the left side becomes the right stick, and with several sticks on one
		// side the last one found wins.
		foreach(ScreenJoystick stick in screenJoysticks)
		{
			if(stick.screenSide == ScreenJoystick.ScreenSide.Left)
			{
				leftScreenJoystick = stick;
			}
			else
			{
				rightScreenJoystick = stick;
			}
		}

		CustomAxis leftRightAxis = new CustomAxis();
		// Deadzone 0.6 makes the gamepad axis digital: 0.7 becomes 1 and -0.5 becomes 0. Key A
		// gives -1 and key D gives +1.
		leftRightAxis.UseControllerAxis(ControlMap.Mapping.LeftRight0,1,0.6f);
		leftRightAxis.UseKeys(KeyCode.A,KeyCode.D);
		leftRightAxis.UseScreenJoystick(leftScreenJoystick,new Vector2(1,0));
		leftRightAxis.SetSmoothingTime(0.1f,0.05f);
		AddCustomAxis("LeftRight",leftRightAxis);

		CustomAxis upDownAxis = new CustomAxis();
		// Scale -1 inverts the controller axis. S is the negative key and W the positive one.
		upDownAxis.UseControllerAxis(ControlMap.Mapping.UpDown0,-1,0.6f);
		upDownAxis.UseKeys(KeyCode.S,KeyCode.W);
		upDownAxis.UseScreenJoystick(leftScreenJoystick,new Vector2(0,1));
		upDownAxis.SetSmoothingTime(0.1f,0.05f);
		AddCustomAxis("UpDown",upDownAxis);

		// right stick 
		CustomAxis gravityLeftRightAxis = new CustomAxis();
		// A deadzone of 0 keeps this controller axis analog, and without a SetSmoothingTime call
		// both smoothing times stay at the 0.1 default.
		gravityLeftRightAxis.UseControllerAxis(ControlMap.Mapping.LeftRight1, 1, 0.0f);
		gravityLeftRightAxis.UseKeys(KeyCode.LeftArrow,KeyCode.RightArrow);
		gravityLeftRightAxis.UseScreenJoystick(rightScreenJoystick,new Vector2(1,0));
		AddCustomAxis("GravityLeftRight", gravityLeftRightAxis);

		CustomAxis gravityUpDownAxis = new CustomAxis();
		gravityUpDownAxis.UseControllerAxis(ControlMap.Mapping.UpDown1, -1, 0.0f);
		gravityUpDownAxis.UseKeys(KeyCode.DownArrow,KeyCode.UpArrow);
		gravityUpDownAxis.UseScreenJoystick(rightScreenJoystick,new Vector2(0,1));
		AddCustomAxis("GravityUpDown",gravityUpDownAxis);
		
		//add fire
		CustomButton fireButton = new CustomButton();
		fireButton.AddKey(KeyCode.Return);
		fireButton.AddKey(KeyCode.Space);
		fireButton.AddButton(ControlMap.Mapping.A);
		
		//add back
		CustomButton returnButton = new CustomButton();
		returnButton.AddKey(KeyCode.Escape);
		returnButton.AddButton(ControlMap.Mapping.B);
		
		//add start (to trigger menu)
		CustomButton startButton = new CustomButton();
		startButton.AddButton(ControlMap.Mapping.Start);
		// Escape is also bound to Menu, so one press reports on both Menu and TriggerMenu.
		startButton.AddKey(KeyCode.Escape);

		AddCustomButton("Fire",fireButton);
		AddCustomButton("Menu",returnButton);
		AddCustomButton("TriggerMenu",startButton);
	}
	
	/// <summary>
	/// Adds a gamepad axis, a key pair and a screen-joystick projection into one raw value clamped
	/// to [-1, 1], then eases a smoothed copy toward it.
	/// </summary>
	public class CustomAxis {
		private ControlMap.Mapping controllerAxis; // can be None
		/// <summary>
		/// Any value above 0 turns the controller reading into -1, 0 or 1, using this value as a
		/// magnitude threshold.
		/// </summary>
		private float controllerDigital; // set to 0 to disable deadzone
		private float controllerScale;
		private KeyCode keyLeft;
		private KeyCode keyRight;
		private ScreenJoystick screenJoystick; // can be null
		/// <summary>
		/// Direction the stick output is projected onto with a dot product: (1,0) takes x and (0,1)
		/// takes y.
		/// </summary>
		private Vector2 screenJoystickAxis; // set to vector2.zero if no joystick
		private float rawValue;
		/// <summary>
		/// Raw value from the previous poll, used only by PassedThreshold.
		/// </summary>
		private float previousRawValue;
		private float smoothedValue;
		private float smoothingVelocity;
		private float smoothIncreaseTime;
		private float smoothDecreaseTime;
		public CustomAxis() {
			controllerAxis = ControlMap.Mapping.None;
			controllerDigital = 0;
			controllerScale = 1;
			keyLeft = keyRight = KeyCode.None;
			screenJoystick = null;
			rawValue = previousRawValue = 0;
			smoothedValue = smoothingVelocity = 0;
			smoothIncreaseTime = smoothDecreaseTime = 0.1f;
		}
		public void UseKeys(KeyCode left, KeyCode right) {
			keyLeft = left;
			keyRight = right;
		}
		public void UseControllerAxis(ControlMap.Mapping mapping, float scale = 1, float digitalDeadzone = 0) {
			controllerAxis = mapping;
			controllerScale = scale;
			controllerDigital = digitalDeadzone;
		}
		public void UseScreenJoystick(ScreenJoystick stick, Vector2 axis) {
			screenJoystick = stick;
			screenJoystickAxis = axis;
		}
		public void SetSmoothingTime(float increaseTime,float decreaseTime) {
			smoothIncreaseTime = increaseTime;
			smoothDecreaseTime = decreaseTime;
		}
		public void ResetSmoothing() {
			smoothedValue = smoothingVelocity = 0;
		}
		public void Update() {
			// Update raw value.
			previousRawValue = rawValue;
			rawValue = 0;
			if(controllerAxis!=ControlMap.Mapping.None) {
				// The mapping's source string is passed to Unity's Input.GetAxisRaw as an
				// input-manager axis name.
				float v = Input.GetAxisRaw(ControllerInspector.current.Mappings[controllerAxis].source);
				if(controllerDigital>0) {
					v = Mathf.Abs(v)>controllerDigital ? Mathf.Sign(v) : 0;
				}
				rawValue += v*controllerScale;
			}
			// Each key is translated through KeyLayoutInspector.current.keys, and the resulting
			// code is the one polled.
			if(Input.GetKey(KeyLayoutInspector.current.keys[keyLeft])) {
				rawValue-= 1;
			}
			if(Input.GetKey(KeyLayoutInspector.current.keys[keyRight])) {
				rawValue+= 1;
			}
			if(screenJoystick!=null && screenJoystick.enabled) {
				rawValue += Vector2.Dot(screenJoystick.output,screenJoystickAxis);
			}
			// Sources are added before clamping. For example, stick at 1 with D held gives 2,
			// which clamps to 1, while A and D together cancel to 0.
			rawValue = Mathf.Clamp(rawValue,-1,1);
			// Update smoothed value.
			float smoothing = Mathf.Abs(rawValue)>=Mathf.Abs(smoothedValue) ? smoothIncreaseTime : smoothDecreaseTime;
			// SmoothDamp keeps its velocity in smoothingVelocity between polls and steps by the
			// frame's delta time.
			smoothedValue = Mathf.SmoothDamp(smoothedValue,rawValue,ref smoothingVelocity,smoothing);
		}
		public float GetValueRaw() {
			return rawValue;
		}
		public float GetValue() {
			return smoothedValue;
		}
		/// <summary>
		/// Threshold 0.9: a raw value going from 0.5 to 1 returns 1, and holding at 1 returns 0
		/// afterwards. The positive check runs first, so a jump from -1 to 1 reports 1.
		/// </summary>
		public int PassedThreshold(float threshold) {
			if(previousRawValue < threshold && rawValue>=threshold) {
				return 1;
			}
			if(previousRawValue > -threshold && rawValue<=-threshold) {
				return -1;
			}
			return 0;
		}
	}
	/// <summary>
	/// Both flags are rebuilt from false on each Update as the OR over every key and mapped gamepad
	/// button.
	/// </summary>
	public class CustomButton {
		private List<KeyCode> keys;
		private List<ControlMap.Mapping> unityButtons;
		public bool isPressed;
		public bool wasPressedThisFrame;
		public CustomButton() {
			keys = new List<KeyCode>();
			unityButtons = new List<ControlMap.Mapping>();
			isPressed = false;
			wasPressedThisFrame = false;
		}
		public void AddKey(KeyCode code) {
			keys.Add(code);
		}
		public void AddButton(ControlMap.Mapping mapping) {
			unityButtons.Add(mapping);
		}
		public void Update() {
			isPressed = wasPressedThisFrame = false;
			foreach(KeyCode code in keys) {
				KeyCode key = KeyLayoutInspector.current.keys[code];
				if(Input.GetKey(key)) {
					isPressed = true;
				}
				if(Input.GetKeyDown(key)) {
					wasPressedThisFrame = true;
				}
			}
			foreach(ControlMap.Mapping mapping in unityButtons) {
				// The mapping's source string is polled as a Unity input-manager button name.
				string button = ControllerInspector.current.Mappings[mapping].source;
				if(Input.GetButton(button)) {
					isPressed = true;
				}
				if(Input.GetButtonDown(button)) {
					wasPressedThisFrame = true;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Every query goes through this, which creates the object on demand. Controls are set up first
	/// so the axes exist, and StaticUpdate runs at once so the first query sees current input
	/// rather than zeros.
	/// </summary>
	static private InputManager instance
	{
		get
		{
			if(_instance == null)
			{
				// load settings early
				SetupControls();
				GameObject obj = new GameObject("InputManager");
				// Keeps the object, and with it the per-frame polling, alive across scene loads.
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<InputManager>();
				StaticUpdate();
			}
			return _instance;
		}
	}
	/// <summary>
	/// Unity calls this each frame on the single created object, and it drives all the static
	/// polling.
	/// </summary>
	void Update()
	{
		StaticUpdate();
	}
	
	public static bool IsControlsSetup()
	{
		return controlsSetup;
	}
}
