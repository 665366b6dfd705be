/*
 * Pairs an input source name with a label for display, and lists the logical controls a profile
 * can map.
 */
using UnityEngine;

public class ControlMap {
  public string             source;
  public string             displayName;

  public ControlMap(string source, string displayName) {
    this.source            = source;
    this.displayName       = displayName;
  }

  public enum Mapping {
    None,

    LeftRight0,
    LeftRight1,
    LeftRight2,
    UpDown0,
    UpDown1,
    UpDown2,

    A,
    B,
    X,
    Y,

    Start,
    Back
  }
}
