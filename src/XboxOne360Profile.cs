/*
 * Used as ControllerProfiles.defaultProfile. ControllerInspector falls back to it when no listed
 * profile matches the joystick name or pattern, or when the matched profile fails the platform
 * check. It is also the initial value of ControllerInspector.current.
 */
using UnityEngine;
using System.Collections.Generic;

public class XboxOne360Profile : ControllerProfile {
  public XboxOne360Profile() {
    profileName   = "Xbox";

    SupportedPlatforms = new string[] {
      "Windows",
      "OS X",
      "Android",
    };

    LastResortRegex = "360";

    Mappings = new Dictionary<ControlMap.Mapping, ControlMap>();
    Mappings.Add(ControlMap.Mapping.LeftRight0, new ControlMap("Joy1 Axis 1", "LeftStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown0, new ControlMap("Joy1 Axis 2", "LeftStick UpDown"));
    Mappings.Add(ControlMap.Mapping.LeftRight1, new ControlMap("Joy1 Axis 3", "RightStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown1, new ControlMap("Joy1 Axis 4", "RightStick UpDown"));
    Mappings.Add(ControlMap.Mapping.LeftRight2, new ControlMap("Joy1 Axis 5", "DPad LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown2, new ControlMap("Joy1 Axis 6", "DPad UpDown"));

    Mappings.Add(ControlMap.Mapping.A, new ControlMap("joystick button 0", "A"));
    Mappings.Add(ControlMap.Mapping.B, new ControlMap("joystick button 1", "B"));
    Mappings.Add(ControlMap.Mapping.X, new ControlMap("joystick button 2", "X"));
    Mappings.Add(ControlMap.Mapping.Y, new ControlMap("joystick button 3", "Y"));
    // Start and Back sit at buttons 10 and 11, unlike the 7 and 6 used by the Linux and native
    // Xbox profiles.
    Mappings.Add(ControlMap.Mapping.Start, new ControlMap("joystick button 10", "Start"));
    Mappings.Add(ControlMap.Mapping.Back, new ControlMap("joystick button 11", "Back"));
  }
}
