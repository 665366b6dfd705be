/// <summary>
/// Why a player turns its body: its own gravity change, or entering or leaving a gravity zone.
/// A turn blocked for a zone is tried again until the body fits.
/// </summary>
public enum GravityZoneAttempt { None, Enter, Exit }
