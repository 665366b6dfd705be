using UnityEngine;
using System.Collections.Generic;

public static class ControllerProfiles {

  // The default profile is used when there is no <JoystickNames> or <LastResortRegex> matches
  // in any of the profiles.
  public static ControllerProfile defaultProfile = new XboxOne360Profile();

  /// <summary>
  /// Order matters: Find returns the first profile that matches.
  /// </summary>
  public static List<ControllerProfile> profiles = new List<ControllerProfile>() {
    new PS2Profile(),
    new PS3Profile(),
    new PS4Profile(),
    new AppleMFiProfile(),
    new XboxOneNativeProfile(),
    new Xbox360Profile(),
    new PS4NativeProfile(),
  };
}
