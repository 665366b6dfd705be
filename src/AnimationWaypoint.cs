using UnityEngine;

/// <summary>
/// A point WaypointController walks its character to; on arrival the character faces this way
/// and plays playState.
/// </summary>
public class AnimationWaypoint : MonoBehaviour
{
	public enum Facing
	{
		none,
		left,
		right
	}

	public Facing facing;
	public string playState = string.Empty;
	public bool ignore;
}
