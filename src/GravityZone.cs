using UnityEngine;

/// <summary>
/// A gravity controller with a trigger area: physics objects inside take its gravity and get the
/// level's back when they leave.
/// </summary>
public class GravityZone : GravityController
{
	private void OnTriggerEnter2D(Collider2D other)
	{
		PhysicsSimulatedObject body = other.GetComponent<PhysicsSimulatedObject>();
		if (body != null) body.SetGravityController(this);
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		PhysicsSimulatedObject body = other.GetComponent<PhysicsSimulatedObject>();
		if (body != null) body.RemoveGravityController(this);
	}
}
