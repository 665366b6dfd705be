/// <summary>
/// Declares HelpBoxType with a single member, None, whose value is 0.
/// </summary>
public enum HelpBoxType {
  None
}
