/// <summary>
/// Enums shared by the gravity and platform scripts. Their numeric values are used as indexes and
/// multipliers, so the order matters.
/// </summary>
public static class GlobalEnums
{
	// Indexes MovingPlatform's axis table: right, up.
	public enum Axis { Horizontal = 0, Vertical = 1 }

	// Multiplies one axis of gravity; Locked is turned into None by PhysicsSimulatedObject.Awake.
	public enum GravityMode { None = 0, Regular = 1, Locked = 2 }

	// Indexes GravityController's table: down, left, up, right.
	public enum GravityDirection { Down = 0, Left = 1, Up = 2, Right = 3, NoDirection = 4 }
}
