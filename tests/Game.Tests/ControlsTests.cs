/*
 * Checks how the game picks a gamepad profile, a keyboard layout and a screen resolution, that
 * quitting sets the application's quit request, and that EventHelper listeners stop once removed.
 * The gamepad tests go through Check, which sets the faked platform and pad names, lets engine
 * time pass and calls the shared inspector's Update, then reads the static
 * ControllerInspector.current. The key layout tests clear the inspector's private cache and
 * PlayerPrefs, so each read of the layout behaves as on a fresh start.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ControlsTests : EngineTest {
  readonly ControllerInspector inspector = new ControllerInspector();

  /// <summary>
  /// ControllerInspector.current is static and outlives a test, so each test starts from the
  /// default profile.
  /// </summary>
  public ControlsTests() {
    ControllerInspector.current = ControllerProfiles.defaultProfile;
  }

  /// <summary>
  /// 5.1 seconds of engine time pass before Update, so the inspector's delay between checks has
  /// elapsed; a single Step is not enough, as the delay test shows.
  /// </summary>
  void Check(string os, params string[] names) {
    SystemInfo.operatingSystem = os;
    Input.SetJoystickNames(names);
    Engine.RunSeconds(5.1f);
    inspector.Update();
  }

  [Fact]
  public void Gamepad_profile_is_found_by_name_then_last_resort_then_default() {
    Check("Windows 10", "PLAYSTATION(R)3 Controller");
    Assert.IsType<PS3Profile>(ControllerInspector.current);
    Assert.True(ControllerInspector.hasActiveController);
    Assert.Equal("Cross", ControllerInspector.current.Mappings[ControlMap.Mapping.A].displayName);

    Check("Linux 5.10", "Xbox 360 Wireless Receiver");
    Assert.IsType<Xbox360Profile>(ControllerInspector.current);
    Assert.Equal("joystick button 0", ControllerInspector.current.Mappings[ControlMap.Mapping.A].source);

    // An unknown name yields the very default instance, so the test uses Assert.Same rather than a
    // type check.
    Check("Windows 10", "Some Unknown Pad");
    Assert.Same(ControllerProfiles.defaultProfile, ControllerInspector.current);
  }

  [Fact]
  public void Gamepad_profile_is_refused_off_its_platforms() {
    // The Xbox 360 profile that Linux accepted above is refused on Windows, and the default
    // profile remains.
    Check("Windows 10", "Xbox 360 Wireless Receiver");
    Assert.Same(ControllerProfiles.defaultProfile, ControllerInspector.current);
    Check("XboxOne", "Windows.Xbox.Input.Gamepad");
    Assert.IsType<XboxOneNativeProfile>(ControllerInspector.current);
  }

  [Fact]
  public void Gamepad_check_waits_for_its_delay_and_keeps_the_last_profile() {
    Check("Windows 10", "PLAYSTATION(R)3 Controller");
    // The pads change, but only one step passes before Update, so the check has not run again and
    // the PS3 profile stays.
    Input.SetJoystickNames("Twin USB Joystick");
    Engine.Step();
    inspector.Update();
    Assert.IsType<PS3Profile>(ControllerInspector.current);

    // With no pad, or with only an empty name, the last profile is kept while hasActiveController
    // turns false.
    Check("Windows 10");
    Assert.IsType<PS3Profile>(ControllerInspector.current);
    Assert.False(ControllerInspector.hasActiveController);

    Check("Windows 10", "");
    Assert.False(ControllerInspector.hasActiveController);
  }

  /// <summary>
  /// Clears the private static _current by reflection and empties PlayerPrefs, so the next read of
  /// KeyLayoutInspector.current builds the layout again.
  /// </summary>
  static void RestartKeyLayout() {
    typeof(KeyLayoutInspector).GetField("_current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    PlayerPrefs.Reset();
  }

  [Fact]
  public void Key_layout_defaults_by_language_and_is_remembered() {
    RestartKeyLayout();
    Application.systemLanguage = SystemLanguage.French;
    // French, with nothing stored, maps the A key to Q, while D stays D.
    Assert.Equal(KeyCode.Q, KeyLayoutInspector.current.keys[KeyCode.A]);
    Assert.Equal(KeyCode.D, KeyLayoutInspector.current.keys[KeyCode.D]);

    KeyLayoutInspector.ChangeCurrentLayout(KeyLayoutData.Types.Standard);
    // The chosen Standard layout outlasts the restart, and it is kept as the string Standard under
    // InBetween_KeyLayout.
    RestartKeyLayout();
    Assert.Equal(KeyCode.A, KeyLayoutInspector.current.keys[KeyCode.A]);
    Assert.Equal("Standard", PlayerPrefs.GetString("InBetween_KeyLayout"));
  }

  [Fact]
  public void Key_layout_falls_back_to_standard() {
    RestartKeyLayout();
    // A stored name that is not a layout type ends at Standard, and so does German with nothing
    // stored, even though French alone gives a non-Standard mapping.
    PlayerPrefs.SetString("InBetween_KeyLayout", "Colemak");
    Application.systemLanguage = SystemLanguage.French;
    Assert.Equal(KeyLayoutData.Types.Standard, ReadType());
    RestartKeyLayout();
    PlayerPrefs.DeleteKey("InBetween_KeyLayout");
    Application.systemLanguage = SystemLanguage.German;
    Assert.Equal(KeyLayoutData.Types.Standard, ReadType());
  }

  static KeyLayoutData.Types ReadType() {
    KeyLayoutInspector.Initialize();
    return KeyLayoutInspector.currentType;
  }

  [Fact]
  public void Resolution_is_set_only_on_the_first_start() {
    // On a first start, Set picks the larger of the two listed resolutions, 2560 wide.
    Screen.SetResolutions(new Resolution { width = 1280, height = 720 }, new Resolution { width = 2560, height = 1440 });
    ResolutionSetter.Set();
    Assert.Equal(2560, Screen.width);

    Screen.SetResolution(800, 600, false);
    PlayerPrefs.Reset();
    // After PlayerPrefs.Reset, ByCurrent keeps the 800 wide window set just before.
    ResolutionSetter.Set(ResolutionSetter.ByCurrent);
    Assert.Equal(800, Screen.width);

    // With checkOnlyOnFirstStart off, the call applies again and the width becomes
    // Screen.currentResolution's; the static flag is restored at once so later tests see it on.
    ResolutionSetter.checkOnlyOnFirstStart = false;
    ResolutionSetter.Set(ResolutionSetter.ByCurrent);
    ResolutionSetter.checkOnlyOnFirstStart = true;
    Assert.Equal(Screen.currentResolution.width, Screen.width);
  }

  [Fact]
  public void Quit_asks_the_application_to_quit() {
    QuitGameManager.QuitGame();
    Assert.True(Application.quitRequested);
  }

  [Fact]
  public void Event_helper_listeners_fire_until_removed() {
    var trigger = new GameObject("trigger").AddComponent<EventTrigger>();
    var helper = new EventHelper(trigger);
    var calls = new List<string>();
    // AddListener returns an id, and RemoveListener takes that id, so only the click listener is
    // dropped.
    int click = helper.AddListener(EventTriggerType.PointerClick, e => calls.Add("click"));
    helper.AddListener(EventTriggerType.BeginDrag, e => calls.Add("drag"));

    trigger.OnPointerClick(new PointerEventData(null));
    trigger.OnBeginDrag(new PointerEventData(null));
    helper.RemoveListener(click);
    trigger.OnPointerClick(new PointerEventData(null));

    // The second click adds nothing and the drag listener is unaffected, so exactly one click and
    // one drag are recorded, in call order.
    Assert.Equal(new[] { "click", "drag" }, calls);
  }
}
