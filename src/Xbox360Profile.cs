/*
 * Maps Xbox 360 style pads on Linux, matched by three listed names or, as a last resort, by the
 * pattern "360". It precedes PS4NativeProfile in the list, so its pattern is tried first in the
 * fallback pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class Xbox360Profile : ControllerProfile {
  public Xbox360Profile() {
    profileName   = "Xbox";

    SupportedPlatforms = new string[] {
      "Linux"
    };

    JoystickNames = new string[] {
      "Microsoft X-Box 360 pad",
      "Generic X-Box pad",
      "Mega World Thrustmaster dual analog 3.2",
    };

    // Consulted through HasLastResortRegex only when no profile in the list matched by joystick
    // name.
    LastResortRegex = "360";

    Mappings = new Dictionary<ControlMap.Mapping, ControlMap>();
    Mappings.Add(ControlMap.Mapping.LeftRight0, new ControlMap("Joy1 Axis 1", "LeftStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown0, new ControlMap("Joy1 Axis 2", "LeftStick UpDown"));
    Mappings.Add(ControlMap.Mapping.LeftRight1, new ControlMap("Joy1 Axis 4", "RightStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown1, new ControlMap("Joy1 Axis 5", "RightStick UpDown"));
    Mappings.Add(ControlMap.Mapping.A, new ControlMap("joystick button 0", "A"));
    Mappings.Add(ControlMap.Mapping.B, new ControlMap("joystick button 1", "B"));
    Mappings.Add(ControlMap.Mapping.X, new ControlMap("joystick button 2", "X"));
    Mappings.Add(ControlMap.Mapping.Y, new ControlMap("joystick button 3", "Y"));
    Mappings.Add(ControlMap.Mapping.Start, new ControlMap("joystick button 7", "Start"));
    Mappings.Add(ControlMap.Mapping.Back, new ControlMap("joystick button 6", "Back"));
    // The D-pad entries come after the buttons here; Dictionary.Add throws on a repeated key, so
    // each Mapping may appear only once.
    Mappings.Add(ControlMap.Mapping.LeftRight2, new ControlMap("Joy1 Axis 7", "DPad LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown2, new ControlMap("Joy1 Axis 8", "DPad UpDown"));
  }
}
