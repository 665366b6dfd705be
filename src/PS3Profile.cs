/*
 * Maps PlayStation 3 controllers under several reported names on Windows, Linux, OS X and Android.
 * It sits second in ControllerProfiles.profiles, so its names are tested after PS2Profile's.
 */
using UnityEngine;
using System.Collections.Generic;

public class PS3Profile : ControllerProfile {
  public PS3Profile() {
    profileName   = "Playstation3";

    SupportedPlatforms = new string[] {
      "Windows",
      "Linux",
      "OS X",
      "Android"
    };

    // Listing an extra reported name here lets another device variant use this mapping.
    JoystickNames = new string[] {
      "PLAYSTATION(R)3 Controller",
      "SHENGHIC 2009/0708ZXW-V1Inc. PLAYSTATION(R)3Conteroller",
      "Sony PLAYSTATION(R)3 Controller",
    };

    Mappings = new Dictionary<ControlMap.Mapping, ControlMap>();
    Mappings.Add(ControlMap.Mapping.LeftRight0, new ControlMap("Joy1 Axis 1", "LeftStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown0, new ControlMap("Joy1 Axis 2", "LeftStick UpDown"));
    Mappings.Add(ControlMap.Mapping.LeftRight1, new ControlMap("Joy1 Axis 3", "RightStick LeftRight"));
    Mappings.Add(ControlMap.Mapping.UpDown1, new ControlMap("Joy1 Axis 4", "RightStick UpDown"));
    Mappings.Add(ControlMap.Mapping.A, new ControlMap("joystick button 0", "Cross"));
    Mappings.Add(ControlMap.Mapping.B, new ControlMap("joystick button 1", "Circle"));
    Mappings.Add(ControlMap.Mapping.X, new ControlMap("joystick button 2", "Square"));
    Mappings.Add(ControlMap.Mapping.Y, new ControlMap("joystick button 3", "Triangle"));
    // No Back entry is defined for this profile.
    Mappings.Add(ControlMap.Mapping.Start, new ControlMap("joystick button 10", "Start"));
  }
}
