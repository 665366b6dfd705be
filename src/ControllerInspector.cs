using UnityEngine;

public class ControllerInspector {
  public static ControllerProfile current = ControllerProfiles.defaultProfile;
  /// <summary>
  /// Updated by Update only after the refresh delay passes, so it can lag a connect or disconnect
  /// by up to refreshDelay seconds.
  /// </summary>
  static bool _hasActiveController = false;
  public static bool hasActiveController {
    get {
      return _hasActiveController;
    }
  }
  string joystickName;
  string _joystickName;

  // Limits how often the joysticks are checked.
  float time;
  float refreshDelay = 5.0f;

  public void Update() {
    float now = Time.unscaledTime;
    // Checks run at most once every refreshDelay seconds of unscaled time, so pausing the game
    // does not stop them.
    if(now > time) {
      time = now + refreshDelay;
    } else {
      return;
    }

    string[] joysticks = Input.GetJoystickNames();
    // With no joysticks at all, the active flag is cleared and the current profile keeps its last
    // value.
    if(joysticks.Length == 0) {
      _hasActiveController = false;
      return;
    }

    // Takes the first non-empty name; Unity may leave empty entries for disconnected slots.
    foreach(var joystick in joysticks) {
      if(!string.IsNullOrEmpty(joystick)) {
        joystickName = joystick;
        break;
      } else {
        joystickName = null;
      }
    }

    if(joystickName != null) {
      _hasActiveController = true;

      // Profile lookup only happens when the first connected name differs from the one last
      // matched.
      if(joystickName != _joystickName) {
        _joystickName      = joystickName;
        FindController(joystickName);
      }
    } else {
      _hasActiveController = false;
    }
  }

  private void FindController(string joystickName) {
    // { 1 } Find the matching profile if it exists.
    ControllerProfile assigned = ControllerProfiles
      .profiles.Find((ControllerProfile config) => {
          return config.HasJoystickName(joystickName);
        });

    // { 2 } If it couldn't find the profile, try the last resorts
    if(assigned == null) {
      assigned = ControllerProfiles
        .profiles.Find((ControllerProfile config) => {
            return config.HasLastResortRegex(joystickName);
          });
    }

    // { 3 } If found, check for restrictions like platform
    if(assigned != null)
      if(!assigned.IsSupportedOnPlatform((SystemInfo.operatingSystem + " " +
          SystemInfo.deviceModel).ToUpper())) {
        assigned = null;
      }

    // { 4 } Assign the controller if it's valid. Otherwise use the default.
    if(assigned == null)
      assigned = ControllerProfiles.defaultProfile;

    // Any failed match or unsupported platform falls back to the default profile.
    current = assigned;
  }
}
