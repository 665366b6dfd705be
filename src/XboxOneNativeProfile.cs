/*
 * Maps the gamepad name reported on the Xbox One platform, restricted to the platform strings
 * "XBOXONE" and "DURANGOOS". ControllerInspector builds the string it checks from the operating
 * system and device model in upper case, and these entries are already in capitals.
 */
using UnityEngine;
using System.Collections.Generic;

public class XboxOneNativeProfile : ControllerProfile {
  public XboxOneNativeProfile() {
    profileName   = "Xbox";

    SupportedPlatforms = new string[] {
      "XBOXONE",
      "DURANGOOS"
    };

    JoystickNames = new string[] {
      "Windows.Xbox.Input.Gamepad"
    };

    Mappings = new Dictionary<ControlMap.Mapping, ControlMap>();
    Mappings.Add(ControlMap.Mapping.LeftRight0, new ControlMap("Joy1 Axis 1", "LeftStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown0, new ControlMap("Joy1 Axis 2", "LeftStick UpDown"));
    // The right stick uses axes 4 and 5, the same as Xbox360Profile and unlike the default
    // profile's 3 and 4.
    Mappings.Add(ControlMap.Mapping.LeftRight1, new ControlMap("Joy1 Axis 4", "RightStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown1, new ControlMap("Joy1 Axis 5", "RightStick UpDown"));
    Mappings.Add(ControlMap.Mapping.A, new ControlMap("joystick button 0", "A"));
    Mappings.Add(ControlMap.Mapping.B, new ControlMap("joystick button 1", "B"));
    Mappings.Add(ControlMap.Mapping.X, new ControlMap("joystick button 2", "X"));
    Mappings.Add(ControlMap.Mapping.Y, new ControlMap("joystick button 3", "Y"));
    Mappings.Add(ControlMap.Mapping.Start, new ControlMap("joystick button 7", "Start"));
    Mappings.Add(ControlMap.Mapping.Back, new ControlMap("joystick button 6", "Back"));
  }
}
