/*
 * Maps the PS4 platform's own controller. It sets no JoystickNames, so ControllerInspector can
 * select it only in the second pass over LastResortRegex, which runs when no profile matched by
 * name. It is last in the list, so earlier profiles' patterns are tried first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PS4NativeProfile : ControllerProfile {
  public PS4NativeProfile() {
    profileName   = "Playstation4";

    SupportedPlatforms = new string[] {
      "PS4"
    };

    LastResortRegex = "controller";

    Mappings = new Dictionary<ControlMap.Mapping, ControlMap>();
    Mappings.Add(ControlMap.Mapping.LeftRight0, new ControlMap("Joy1 Axis 1", "LeftStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown0, new ControlMap("Joy1 Axis 2", "LeftStick UpDown"));
    Mappings.Add(ControlMap.Mapping.LeftRight1, new ControlMap("Joy1 Axis 4", "RightStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown1, new ControlMap("Joy1 Axis 5", "RightStick UpDown"));
    Mappings.Add(ControlMap.Mapping.A, new ControlMap("joystick button 0", "Cross"));
    Mappings.Add(ControlMap.Mapping.B, new ControlMap("joystick button 1", "Circle"));
    Mappings.Add(ControlMap.Mapping.X, new ControlMap("joystick button 2", "Square"));
    Mappings.Add(ControlMap.Mapping.Y, new ControlMap("joystick button 3", "Triangle"));
    // Start is button 7 here, while PS4Profile uses button 6.
    Mappings.Add(ControlMap.Mapping.Start, new ControlMap("joystick button 7", "Options"));
  }
}
