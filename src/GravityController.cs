/*
 * Transforms a gravity vector given by a caller: a set fixed direction replaces it with a unit
 * vector, otherwise each axis is scaled by its own mode's integer value.
 */
using UnityEngine;

public class GravityController : MonoBehaviour 
{
	public GlobalEnums.GravityDirection fixedGravityDirection = GlobalEnums.GravityDirection.NoDirection;
	public GlobalEnums.GravityMode gravityHorizontal = GlobalEnums.GravityMode.Regular;
	public GlobalEnums.GravityMode gravityVertical = GlobalEnums.GravityMode.Regular;

	/// <summary>
	/// Ordered down, left, up, right, and indexed by the fixed direction's integer value.
	/// </summary>
	private static readonly Vector2[] fixedVectors = { 
		new Vector2(0f, -1f), new Vector2(-1f, 0f), 
		new Vector2(0f, 1f), new Vector2(1f, 0f) 
	};

	public Vector2 ModifyGravity(Vector2 gVector)
	{
		// Return a fixed vector if we have a direction.
		if (fixedGravityDirection != GlobalEnums.GravityDirection.NoDirection)
		{
			return fixedVectors[(int) fixedGravityDirection];
		}
		gVector.x *= (int) gravityHorizontal;
		gVector.y *= (int) gravityVertical;
		return gVector;
	}
}
