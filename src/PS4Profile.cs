/*
 * Maps a PlayStation 4 controller seen as a generic joystick on Windows, Linux, OS X or Android,
 * and adds D-pad axes and a Back (Share) entry. It shares profileName with PS4NativeProfile, so
 * the name alone doesn't tell which mapping is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class PS4Profile : ControllerProfile {
  public PS4Profile() {
    profileName   = "Playstation4";

    SupportedPlatforms = new string[] {
      "Windows",
      "Linux",
      "OS X",
      "Android",
    };

    JoystickNames = new string[] {
      "Sony Computer Entertainment Wireless Controller",
      "Unknown Wireless Controller"
    };

    Mappings = new Dictionary<ControlMap.Mapping, ControlMap>();
    Mappings.Add(ControlMap.Mapping.LeftRight0, new ControlMap("Joy1 Axis 1", "LeftStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown0, new ControlMap("Joy1 Axis 2", "LeftStick UpDown"));
    // The right stick reads axes 14 and 15, not the lower pairs the other profiles use.
    Mappings.Add(ControlMap.Mapping.LeftRight1, new ControlMap("Joy1 Axis 14", "RightStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown1, new ControlMap("Joy1 Axis 15", "RightStick UpDown"));
    Mappings.Add(ControlMap.Mapping.LeftRight2, new ControlMap("Joy1 Axis 7", "DPad LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown2, new ControlMap("Joy1 Axis 8", "DPad UpDown"));
    // Cross is button 1 and Square is button 0 here, unlike the other PlayStation profiles.
    Mappings.Add(ControlMap.Mapping.A, new ControlMap("joystick button 1", "Cross"));
    Mappings.Add(ControlMap.Mapping.B, new ControlMap("joystick button 13", "Circle"));
    Mappings.Add(ControlMap.Mapping.X, new ControlMap("joystick button 0", "Square"));
    Mappings.Add(ControlMap.Mapping.Y, new ControlMap("joystick button 2", "Triangle"));
    Mappings.Add(ControlMap.Mapping.Start, new ControlMap("joystick button 6", "Options"));
    Mappings.Add(ControlMap.Mapping.Back, new ControlMap("joystick button 7", "Share"));
  }
}
