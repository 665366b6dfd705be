/*
 * Tests the game's input layer against the engine's simulated Input. The layer covers named axes
 * and buttons that InputManager.SetupControls builds from keys, pad axes and pad buttons, plus
 * on-screen touch sticks, control hints, key labels, a delayed enabler and debug overlays. The
 * constructor resets InputManager's private statics by reflection, so every test begins with no
 * controls, no screen sticks and empty axis and button tables. Each test sets raw key, axis, touch
 * or joystick-name state, advances the engine with Step, Run or RunSeconds, and only then reads
 * InputManager.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InputTests : EngineTest {
  /// <summary>
  /// Matches private static fields only. A renamed or instance field makes GetField return null,
  /// and the constructor then throws.
  /// </summary>
  const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;

  static void SetStatic(System.Type t, string field, object value) { t.GetField(field, Static).SetValue(null, value); }

  /// <summary>
  /// xUnit creates a new instance for each test, so this runs before every test. Statics would
  /// otherwise carry set-up controls, sticks and held values over from the previous test.
  /// </summary>
  public InputTests() {
    SetStatic(typeof(InputManager), "controlsSetup", false);
    SetStatic(typeof(InputManager), "leftScreenJoystick", null);
    SetStatic(typeof(InputManager), "rightScreenJoystick", null);
    // A new inspector forgets any pad name that an earlier test set.
    SetStatic(typeof(InputManager), "controllerInspector", new ControllerInspector());
    ((IDictionary)typeof(InputManager).GetField("axes", Static).GetValue(null)).Clear();
    ((IDictionary)typeof(InputManager).GetField("buttons", Static).GetValue(null)).Clear();
    InputManager.Enable();
    // The default profile is where Start is joystick button 10.
    ControllerInspector.current = ControllerProfiles.defaultProfile;
    SetStatic(typeof(ControllerInspector), "_hasActiveController", false);
    // After this reset, the touch tests' numbers work out to 96 pixels per inch: a stick radius of
    // 0.5 in is 48 px.
    SetStatic(typeof(ScreenJoystick), "screenPPI", -1f);
    // Standard is the baseline that the AZERTY and Dvorak tests depend on being restored.
    KeyLayoutInspector.ChangeCurrentLayout(KeyLayoutData.Types.Standard);
  }

  /// <summary>
  /// fingerId is always 0, so each SetTouches call continues the same finger. Only the
  /// responsive-stick test fills in deltaPosition.
  /// </summary>
  static Touch Finger(float x, float y, TouchPhase phase, float dx = 0, float dy = 0) {
    return new Touch { fingerId = 0, position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), phase = phase };
  }

  /// <summary>
  /// The stick is added inside Engine.Build, and screenSide is set before the optional setup runs.
  /// Callers step once before giving it a touch zone.
  /// </summary>
  static T Stick<T>(ScreenJoystick.ScreenSide side, System.Action<T> setup = null) where T : ScreenJoystick {
    T stick = null;
    Engine.Build(() => { stick = new GameObject("stick").AddComponent<T>(); stick.screenSide = side; if (setup != null) setup(stick); });
    return stick;
  }

  // ---- 1. named input ----
  [Fact]
  public void Named_axes_and_buttons_answer_from_keys_and_pad_until_disabled() {
    // Each named axis here gets one source. D gives +1 on LeftRight, and pad axis 2 at 0.7 gives
    // -1 on UpDown. Pad axis 3 passes -0.4 through unchanged, and the up arrow gives +1 on
    // GravityUpDown.
    InputManager.SetupControls();
    Input.SetKey(KeyCode.D, true);
    Input.SetAxis("Joy1 Axis 2", 0.7f);
    Input.SetAxis("Joy1 Axis 3", -0.4f);
    Input.SetKey(KeyCode.UpArrow, true);
    Input.SetButton("joystick button 0", true);
    Engine.Step();

    Assert.Equal(1f, InputManager.GetAxisRaw("LeftRight"));
    Assert.Equal(-1f, InputManager.GetAxisRaw("UpDown"));
    Assert.Equal(-0.4f, InputManager.GetAxisRaw("GravityLeftRight"), 4);
    Assert.Equal(1f, InputManager.GetAxisRaw("GravityUpDown"));
    Assert.True(InputManager.GetButtonDown("Fire"));
    // The first frame D is held counts as a +1 step. One frame later the held key gives 0, and
    // Fire is held but no longer new.
    Assert.Equal(1, InputManager.GetAxisDown("LeftRight"));
    Engine.Step();
    Assert.True(InputManager.GetButton("Fire"));
    Assert.False(InputManager.GetButtonDown("Fire"));
    Assert.Equal(0, InputManager.GetAxisDown("LeftRight"));

    // While disabled, every read is zero, but held state is kept: after Enable, Fire reads pressed
    // without another frame.
    InputManager.Disable();
    Assert.False(InputManager.GetButton("Fire"));
    Assert.Equal(0f, InputManager.GetAxisRaw("LeftRight"));
    Assert.Equal(0f, InputManager.GetAxis("LeftRight"));
    InputManager.Enable();
    Assert.True(InputManager.GetButton("Fire"));
  }

  [Fact]
  public void Pad_stick_is_digital_past_its_dead_zone_and_sources_sum_clamped() {
    InputManager.SetupControls();
    Input.SetAxis("Joy1 Axis 1", 0.5f);
    Input.SetAxis("Joy1 Axis 4", 0.5f);
    Input.SetKey(KeyCode.A, true);
    Input.SetKey(KeyCode.DownArrow, true);
    Engine.Step();
    Assert.Equal(-1f, InputManager.GetAxisRaw("LeftRight"));    // 0.5 is inside the 0.6 dead zone
    Assert.Equal(-1f, InputManager.GetAxisRaw("GravityUpDown")); // -0.5 pad + -1 key, clamped
    // At 0.7 the pad is past the dead zone and counts as a full +1, not 0.7.
    Input.SetAxis("Joy1 Axis 1", 0.7f);
    Engine.Step();
    Assert.Equal(0f, InputManager.GetAxisRaw("LeftRight"));     // pad +1 cancels key -1
    Assert.False(InputManager.GetButton("LeftRight"));
    Assert.True(InputManager.GetButton("GravityUpDown"));
  }

  [Fact]
  public void Axis_down_reports_only_the_threshold_crossing_frame() {
    InputManager.SetupControls();
    Input.SetAxis("Joy1 Axis 3", 0.5f);
    Engine.Step();
    Assert.Equal(0, InputManager.GetAxisDown("GravityLeftRight"));
    Input.SetAxis("Joy1 Axis 3", 0.8f);
    // At 0.8, GetButtonDown is true but GetAxisDown stays 0. Only the jump to -0.95 yields a -1
    // step.
    Engine.Step();
    Assert.Equal(0, InputManager.GetAxisDown("GravityLeftRight"));
    Assert.True(InputManager.GetButtonDown("GravityLeftRight"));   // 0.75 threshold
    Input.SetAxis("Joy1 Axis 3", -0.95f);
    Engine.Step();
    Assert.Equal(-1, InputManager.GetAxisDown("GravityLeftRight"));
    // An unknown name returns 0 and logs a warning instead of throwing.
    Assert.Equal(0, InputManager.GetAxisDown("Nothing"));
    Assert.Contains("Warning: InputManager: Axis 'Nothing' is not set up.", Debug.logged);
  }

  [Fact]
  public void Escape_feeds_menu_and_trigger_menu_and_pad_buttons_follow_its_profile() {
    InputManager.SetupControls();
    Input.SetKey(KeyCode.Escape, true);
    Engine.Step();
    Assert.True(InputManager.GetButtonDown("Menu") && InputManager.GetButtonDown("TriggerMenu"));
    Input.SetKey(KeyCode.Escape, false);
    Input.SetButton("joystick button 10", true);   // Start on the default profile
    Engine.Step();
    Assert.True(InputManager.GetButton("TriggerMenu"));
    Assert.False(InputManager.GetButton("Menu"));

    Input.SetJoystickNames("Xbox 360 Wireless Receiver");   // Linux: Start is button 7
    // The tests wait just over five seconds after changing joystick names before expecting the new
    // profile. After that, the still-held button 10 no longer counts.
    Engine.RunSeconds(5.1f);
    Assert.False(InputManager.GetButton("TriggerMenu"));
    Input.SetButton("joystick button 7", true);
    Input.SetButton("joystick button 1", true);
    Engine.Step();
    Assert.True(InputManager.GetButton("TriggerMenu") && InputManager.GetButton("Menu"));
  }

  [Fact]
  public void Keys_follow_the_layout_and_smoothing_resets() {
    // The layout is chosen before SetupControls. Under AZERTY the left key is Q, so A adds
    // nothing.
    KeyLayoutInspector.ChangeCurrentLayout(KeyLayoutData.Types.AZERTY);
    InputManager.SetupControls();
    Input.SetKey(KeyCode.A, true);
    Engine.Step();
    Assert.Equal(0f, InputManager.GetAxisRaw("LeftRight"));
    Input.SetKey(KeyCode.Q, true);
    Engine.Run(30);
    // GetAxis eases toward the raw value: 30 frames take it below -0.99. ResetSmoothing drops it
    // to 0 at once, and one frame later it is only part of the way back.
    Assert.True(InputManager.GetAxis("LeftRight") < -0.99f);
    InputManager.ResetSmoothing();
    Assert.Equal(0f, InputManager.GetAxis("LeftRight"));
    Engine.Step();
    float v = InputManager.GetAxis("LeftRight");
    Assert.True(v < 0f && v > -0.5f);
  }

  // ---- 2. touch sticks ----
  [Fact]
  public void Touch_stick_drives_the_left_axes_inside_its_zone_and_can_be_switched_off() {
    var stick = Stick<TouchJoystick>(ScreenJoystick.ScreenSide.Left, s => { s.stickRadius = 0.5f; s.deadZone = 0.2f; });   // 48 px at 96 dpi
    Engine.Step();
    InputManager.SetupControls();
    // The screen is 1000 by 600 px, so the left zone ends at x = 450.
    stick.UpdateTouchzone(new[] { 1000, 600 });

    Input.SetTouches(Finger(600, 100, TouchPhase.Began));   // outside the left 45%
    Engine.Step();
    Input.SetTouches(Finger(636, 100, TouchPhase.Moved));
    Engine.Step();
    Assert.Equal(Vector2.zero, stick.output);

    Input.SetTouches(Finger(100, 100, TouchPhase.Began));
    Engine.Step();
    // The drag is 36 px right and 48 px down. y is a full radius, (48/48 - 0.2) / 0.8 = 1, and
    // downward gives -1.
    Input.SetTouches(Finger(136, 52, TouchPhase.Moved));
    Engine.Step();
    Assert.Equal(0.6875f, stick.output.x, 4);   // (36/48 - 0.2) / 0.8
    Assert.Equal(-1f, stick.output.y, 4);
    Assert.Equal(0.6875f, InputManager.GetAxisRaw("LeftRight"), 4);
    Assert.Equal(-1f, InputManager.GetAxisRaw("UpDown"), 4);

    // Switching sticks off zeroes their axes on the next frame and drops the held finger, so a new
    // touch is needed afterwards.
    InputManager.DisableScreenJoysticks();
    Engine.Step();
    Assert.Equal(0f, InputManager.GetAxisRaw("LeftRight"));
    InputManager.EnableScreenJoysticks();
    Engine.Step();
    Assert.Equal(Vector2.zero, stick.output);   // the finger was released while off
    Input.SetTouches(Finger(100, 100, TouchPhase.Began));
    Engine.Step();
    Input.SetTouches(Finger(64, 100, TouchPhase.Moved));
    Engine.Step();
    Assert.Equal(-0.6875f, InputManager.GetAxisRaw("LeftRight"), 4);
  }

  [Fact]
  public void Swipe_stick_gives_one_shot_directions() {
    var stick = Stick<SwipeJoystick>(ScreenJoystick.ScreenSide.Right);
    Engine.Step();
    InputManager.SetupControls();
    stick.UpdateTouchzone(new[] { 1000, 600 });
    Input.SetTouches(Finger(700, 300, TouchPhase.Began));
    Engine.Step();
    // Starting from (700, 300), a move of 30 right and 20 up gives nothing, while 40 right and 10
    // up gives a right swipe.
    Input.SetTouches(Finger(730, 320, TouchPhase.Moved));   // not confident enough yet
    Engine.Step();
    Assert.Equal(Vector2.zero, stick.output);
    Input.SetTouches(Finger(740, 310, TouchPhase.Moved));
    Engine.Step();
    Assert.Equal(new Vector2(1, 0), stick.output);
    // The swipe lasts one frame on the right-side axis.
    Assert.Equal(1, InputManager.GetAxisDown("GravityLeftRight"));
    Engine.Step();
    Assert.Equal(Vector2.zero, stick.output);

    Input.SetTouches(Finger(700, 300, TouchPhase.Began));
    Engine.Step();
    Input.SetTouches(Finger(710, 280, TouchPhase.Ended));   // on release, confidence is not needed
    Engine.Step();
    Assert.Equal(new Vector2(0, -1), stick.output);
  }

  [Fact]
  public void Responsive_stick_gives_one_digital_axis_at_a_time() {
    var stick = Stick<ResponsiveJoystick>(ScreenJoystick.ScreenSide.Left);
    Engine.Step();
    stick.UpdateTouchzone(new[] { 1000, 600 });
    Input.SetTouches(Finger(100, 100, TouchPhase.Began));
    Engine.Step();
    // The deltas are 10 px across against 3 px up, so only the horizontal axis is set.
    Input.SetTouches(Finger(110, 103, TouchPhase.Moved, 10, 3));
    Engine.Step();
    Assert.Equal(new Vector2(1, 0), stick.output);
    Input.SetTouches(Finger(112, 106, TouchPhase.Moved, 2, 3));   // 3 px < 0.05 in on the other axis
    Engine.Step();
    Assert.Equal(new Vector2(1, 0), stick.output);
    // 6 px is over the 4.8 px that 0.05 in makes at 96 dpi, so the output switches to the vertical
    // axis.
    Input.SetTouches(Finger(112, 112, TouchPhase.Moved, 0, 6));
    Engine.Step();
    Assert.Equal(new Vector2(0, 1), stick.output);
    Input.SetTouches(Finger(112, 112, TouchPhase.Ended));
    Engine.Step();
    Assert.Equal(Vector2.zero, stick.output);
  }

  // ---- 3. control hints ----
  static CheckInput Hints(out GameObject xbox, out GameObject ps, out GameObject keys, out GameObject touch) {
    GameObject x = null, p = null, k = null, t = null;
    CheckInput check = null;
    Engine.Build(() => {
      x = new GameObject("xbox"); p = new GameObject("ps"); k = new GameObject("keys"); t = new GameObject("touch");
      check = new GameObject("hints").AddComponent<CheckInput>();
      check.xbox360_visuals = new[] { x }; check.playstation_visuals = new[] { p };
      check.keyboard_visuals = new[] { k }; check.touch_visuals = new[] { t };
    });
    xbox = x; ps = p; keys = k; touch = t;
    InputManager.SetupControls();
    InputManager.GetButton("Fire");
    return check;
  }

  [Fact]
  public void Control_hints_follow_the_connected_pad() {
    Input.SetTouchSupported(true);
    GameObject xbox, ps, keys, touch;
    Hints(out xbox, out ps, out keys, out touch);
    Engine.Step();
    Assert.True(touch.activeSelf);
    Assert.False(ps.activeSelf || keys.activeSelf || xbox.activeSelf);

    // A recognised pad name swaps the touch hint for its own hint, and clearing the name brings
    // the touch hint back.
    Input.SetJoystickNames("PLAYSTATION(R)3 Controller");
    Engine.RunSeconds(5.1f);
    Assert.True(ps.activeSelf);
    Assert.False(touch.activeSelf || keys.activeSelf || xbox.activeSelf);

    Input.SetJoystickNames("");
    Engine.RunSeconds(5.1f);
    Assert.True(touch.activeSelf);
    Assert.False(ps.activeSelf);
  }

  [Fact]
  public void Control_hints_show_xbox_for_other_pads_and_keyboard_without_touch() {
    GameObject xbox, ps, keys, touch;
    Hints(out xbox, out ps, out keys, out touch);
    Engine.Step();
    // Without touch support, keys show. An unrecognised pad gets the xbox-field hint rather than
    // the ps one.
    Assert.True(keys.activeSelf);
    Assert.False(touch.activeSelf);
    Input.SetJoystickNames("Some Unknown Pad");
    Engine.RunSeconds(5.1f);
    Assert.True(xbox.activeSelf);
    Assert.False(keys.activeSelf || ps.activeSelf);
  }

  // ---- 4. key labels ----
  [Fact]
  public void Key_label_shows_the_layout_key_and_fades_in() {
    // A presenter for KeyCode.W shows Z under AZERTY and a comma under Dvorak. It starts
    // transparent and reaches full alpha within 2.1 s.
    KeyLayoutInspector.ChangeCurrentLayout(KeyLayoutData.Types.AZERTY);
    Text text = null;
    Engine.Build(() => {
      var go = new GameObject("label");
      text = go.AddComponent<Text>();
      go.AddComponent<UIKeyPresenter>().keyCode = KeyCode.W;
    });
    Engine.Step();
    Assert.Equal("Z", text.text);
    Assert.Equal(0f, text.canvasRenderer.GetAlpha());
    Engine.RunSeconds(2.1f);
    Assert.Equal(1f, text.canvasRenderer.GetAlpha());

    KeyLayoutInspector.ChangeCurrentLayout(KeyLayoutData.Types.Dvorak);
    // A layout change restarts the fade.
    Engine.Step();
    Assert.Equal(",", text.text);
    Assert.True(text.canvasRenderer.GetAlpha() < 0.1f);   // hidden again, fading in anew
  }

  // ---- 5. delayed enable ----
  [Fact]
  public void Enable_input_gives_control_back_after_its_wait() {
    InputManager.SetupControls();
    InputManager.Disable();
    Input.SetKey(KeyCode.D, true);
    // wait is 0.5 s, so input is still off at 0.4 s and on at 0.6 s. The held D then reads +1 at
    // once.
    Engine.Build(() => new GameObject("enabler").AddComponent<EnableInput>().wait = 0.5f);
    Engine.RunSeconds(0.4f);
    Assert.Equal(0f, InputManager.GetAxisRaw("LeftRight"));
    Engine.RunSeconds(0.2f);
    Assert.Equal(1f, InputManager.GetAxisRaw("LeftRight"));
  }

  // ---- 6. debug tools ----
  [Fact]
  public void Debug_tools_log_pad_state_and_joystick_names() {
    GameObject go = null;
    TestControllerType tester = null;
    // Two pad names are set: the overlay shows only the first as active, while the tester logs
    // both.
    Input.SetJoystickNames("PLAYSTATION(R)3 Controller", "Pad 2");
    Input.SetButton("joystick button 3", true);
    Input.SetAxis("L_XAxis_0", 0.5f);
    Engine.Build(() => {
      go = new GameObject("debug");
      go.AddComponent<GetPS3Mapping>();
      tester = go.AddComponent<TestControllerType>();
    });
    Engine.Run(2);
    // The overlay draws 19 labels a frame: the active-pad line, button lines (button 0 at index 1,
    // button 3 at index 4) and the left thumbstick at index 17.
    Assert.Equal(19, GUI.drawn.Count);                 // this frame's overlay only
    Assert.Equal("Active Joystick: PLAYSTATION(R)3 Controller.", GUI.drawn[0]);
    Assert.Equal("Joy button 0 off: Select", GUI.drawn[1]);
    Assert.Equal("Joy button 3 on: Start", GUI.drawn[4]);
    Assert.Equal("Left Thumbstick: 0.5,0", GUI.drawn[17]);

    Debug.logged.Clear();
    // Setting test makes the tester log every name once and clear the flag itself.
    tester.test = true;
    Engine.Run(2);
    Assert.Equal(new[] { "Log: PLAYSTATION(R)3 Controller", "Log: Pad 2" }, Debug.logged);
    Assert.False(tester.test);
  }
}
