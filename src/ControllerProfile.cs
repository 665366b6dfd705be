using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// A gamepad's profile: the names it is known by, the platforms it serves and its input mappings.
/// </summary>
public abstract class ControllerProfile {
  public string profileName;
  public string[] SupportedPlatforms;
  public string[] JoystickNames;
  public string LastResortRegex;
  public Dictionary<ControlMap.Mapping, ControlMap> Mappings;

  public bool HasJoystickName(string joystickName) {
    return JoystickNames != null && System.Array.IndexOf(JoystickNames, joystickName) >= 0;
  }

  public bool HasLastResortRegex(string joystickName) {
    return LastResortRegex != null && Regex.IsMatch(joystickName, LastResortRegex);
  }

  // The platform string comes upper-cased, so the listed platforms are compared upper-cased too.
  public bool IsSupportedOnPlatform(string platform) {
    foreach(var supported in SupportedPlatforms) {
      if(platform.ToUpper().Contains(supported.ToUpper()))
        return true;
    }
    return false;
  }
}
