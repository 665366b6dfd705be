/*
 * Maps a controller reporting the name "Twin USB Joystick", offered only where the platform check
 * accepts Windows. ControllerInspector tests each listed profile's JoystickNames in order before
 * any last-resort pattern.
 */
using UnityEngine;
using System.Collections.Generic;

public class PS2Profile : ControllerProfile {
  public PS2Profile() {
    profileName   = "Playstation2";

    SupportedPlatforms = new string[] {
      "Windows"
    };

    JoystickNames = new string[] {
      "Twin USB Joystick"
    };

    Mappings = new Dictionary<ControlMap.Mapping, ControlMap>();
    Mappings.Add(ControlMap.Mapping.LeftRight0, new ControlMap("Joy1 Axis 1", "LeftStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown0, new ControlMap("Joy1 Axis 2", "LeftStick UpDown"));
    // The right-stick axes are swapped relative to the left: horizontal reads axis 4 and vertical
    // reads axis 3.
    Mappings.Add(ControlMap.Mapping.LeftRight1, new ControlMap("Joy1 Axis 4", "RightStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown1, new ControlMap("Joy1 Axis 3", "RightStick UpDown"));
    // Logical A/B/X/Y carry PlayStation symbol labels for display.
    Mappings.Add(ControlMap.Mapping.A, new ControlMap("joystick button 2", "Cross"));
    Mappings.Add(ControlMap.Mapping.B, new ControlMap("joystick button 1", "Circle"));
    Mappings.Add(ControlMap.Mapping.X, new ControlMap("joystick button 3", "Square"));
    Mappings.Add(ControlMap.Mapping.Y, new ControlMap("joystick button 0", "Triangle"));
    Mappings.Add(ControlMap.Mapping.Start, new ControlMap("joystick button 9", "Start"));
    Mappings.Add(ControlMap.Mapping.Back, new ControlMap("joystick button 8", "Select"));
  }
}
