/*
 * Defines the profile for an Apple MFi gamepad. ControllerInspector picks it when a connected
 * joystick's name matches JoystickNames and the platform check passes. Game code reads Mappings to
 * turn each logical control into an input source name and a label for display.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppleMFiProfile : ControllerProfile {
  public AppleMFiProfile() {
    profileName   = "AppleMFi";

    SupportedPlatforms = new string[] {
      "iPhone"
    };

    JoystickNames = new string[] {
      "Wireless Controller"
    };

    // No Back entry is added; Start is the only menu button mapped.
    Mappings = new Dictionary<ControlMap.Mapping, ControlMap>();
    Mappings.Add(ControlMap.Mapping.LeftRight0, new ControlMap("Joy1 Axis 1", "LeftStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown0, new ControlMap("Joy1 Axis 2", "LeftStick UpDown"));
    Mappings.Add(ControlMap.Mapping.LeftRight1, new ControlMap("Joy1 Axis 3", "RightStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown1, new ControlMap("Joy1 Axis 4", "RightStick UpDown"));
    Mappings.Add(ControlMap.Mapping.A, new ControlMap("joystick button 14", "A"));
    Mappings.Add(ControlMap.Mapping.B, new ControlMap("joystick button 13", "B"));
    Mappings.Add(ControlMap.Mapping.X, new ControlMap("joystick button 15", "X"));
    Mappings.Add(ControlMap.Mapping.Y, new ControlMap("joystick button 12", "Y"));
    Mappings.Add(ControlMap.Mapping.Start, new ControlMap("joystick button 0", "Pause"));
  }
}
