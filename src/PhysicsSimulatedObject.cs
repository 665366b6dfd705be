/*
 * Applies per-object gravity to a 2D rigidbody on each fixed step, unless the level is frozen. It
 * reads the velocity, lets subclasses change it in PhysicsUpdate, adds gravity, clamps the result
 * to maxSpeed and writes it back. Gravity is the level vector scaled per axis by the mode values,
 * optionally reshaped by one GravityController, and replaced by the last non-zero gravity when it
 * vanishes and rememberGravity is set. It also reports the gravity direction as one of four angles
 * and suspends simulation during level freezes.
 */
using System.IO;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class PhysicsSimulatedObject : MonoBehaviour, IResettable
{
	public float gravityFactor = 1f;

	public GlobalEnums.GravityMode gravityHorizontal = GlobalEnums.GravityMode.Regular;

	public GlobalEnums.GravityMode gravityVertical = GlobalEnums.GravityMode.Regular;

	public bool rememberGravity = true;

	public float maxSpeed = 1000f;

	protected GravityController gravityOverride;

	protected Rigidbody2D myRigidbody;

	private bool storeSimulated = true;

	protected bool activePhysics = true;

	private Vector2 lastGravity = Vector2.zero;

	public void Awake()
	{
		myRigidbody = this.RequireComponent<Rigidbody2D>();
		// Locked modes lock the object's movement and then become None, so only the other modes
		// act as multipliers in GetGravityVector.
		if (gravityHorizontal == GlobalEnums.GravityMode.Locked)
		{
			Utilities.LockObjectOnAxis(base.gameObject, GlobalEnums.Axis.Vertical);
			gravityHorizontal = GlobalEnums.GravityMode.None;
		}
		if (gravityVertical == GlobalEnums.GravityMode.Locked)
		{
			Utilities.LockObjectOnAxis(base.gameObject, GlobalEnums.Axis.Horizontal);
			gravityVertical = GlobalEnums.GravityMode.None;
		}
	}

	public Rigidbody2D Rigidbody()
	{
		return myRigidbody;
	}

	public virtual void FixedUpdate()
	{
		PhysicsUpdateStart();
	}

	protected void PhysicsUpdateStart()
	{
		if (LevelManager.Instance().freezeObjects)
		{
			return;
		}
		Vector2 velocity = myRigidbody.velocity;
		if (activePhysics)
		{
			// When activePhysics is false, neither the hook nor gravity runs, but the unchanged
			// velocity is still written back.
			velocity = PhysicsUpdate(velocity);
			ApplyGravity(ref velocity);
		}
		myRigidbody.velocity = velocity;
	}

	public virtual Vector2 PhysicsUpdate(Vector2 velocity)
	{
		return velocity;
	}

	public void ApplyGravity(ref Vector2 velocity)
	{
		Vector2 gravityVector = GetGravityVector();
		if (!Mathf.Approximately(gravityVector.magnitude, 0f))
		{
			// Only ApplyGravity records lastGravity, so other GetGravityVector calls never change
			// what is remembered.
			lastGravity = gravityVector;
		}
		// Gravity is added once per fixed step with no time factor: level gravity (0, -1),
		// gravityAmount 0.5 and gravityFactor 2 lower velocity.y by 1 each step.
		gravityVector *= LevelManager.Instance().gravityAmount * gravityFactor;
		Debug.DrawRay(base.transform.position, gravityVector * 3f, Color.cyan);
		velocity += gravityVector;
		velocity = Vector2.ClampMagnitude(velocity, maxSpeed);
	}

	public Vector2 GetGravityVector()
	{
		return GetGravityVector(LevelManager.Instance().gravityVector, gravityOverride);
	}

	public Vector2 GetGravityVector(Vector2 levelGravity)
	{
		return GetGravityVector(levelGravity, gravityOverride);
	}

	public Vector2 GetGravityVector(Vector2 levelGravity, GravityController gravityController)
	{
		levelGravity.x *= (int)gravityHorizontal;
		levelGravity.y *= (int)gravityVertical;
		if (gravityController)
		{
			levelGravity = gravityController.ModifyGravity(levelGravity);
		}
		if (Mathf.Approximately(levelGravity.magnitude, 0f) && rememberGravity)
		{
			levelGravity = lastGravity;
		}
		return levelGravity;
	}

	public int GetGravityAngle()
	{
		return GetGravityAngle(LevelManager.Instance().gravityVector, gravityOverride);
	}

	public int GetGravityAngle(Vector2 levelGravity)
	{
		return GetGravityAngle(levelGravity, gravityOverride);
	}

	public int GetGravityAngle(Vector2 levelGravity, GravityController gravityController)
	{
		Vector2 gravityVector = GetGravityVector(levelGravity, gravityController);
		// The checks run in this order, so (0.7, -0.7) gives 0, (0.7, 0.7) gives 90, and (0.3,
		// 0.3), with no component beyond 0.5, falls back to 0.
		if (gravityVector.y < -0.5f)
		{
			return 0;
		}
		if (gravityVector.x > 0.5f)
		{
			return 90;
		}
		if (gravityVector.y > 0.5f)
		{
			return 180;
		}
		if (gravityVector.x < -0.5f)
		{
			return 270;
		}
		return 0;
	}

	public virtual void SetGravityController(GravityController controller)
	{
		gravityOverride = controller;
	}

	public virtual void RemoveGravityController(GravityController controller)
	{
		// Only the current controller clears the override, so a controller leaving cannot remove
		// one set after it.
		if (gravityOverride == controller)
		{
			gravityOverride = null;
		}
	}

	public bool HasGravityController(GravityController controller)
	{
		return gravityOverride == controller;
	}

	public void OnLevelFreeze()
	{
		// The previous flag is kept, so unfreezing returns to it rather than forcing simulation
		// on.
		storeSimulated = myRigidbody.simulated;
		myRigidbody.simulated = false;
	}

	public void OnLevelUnfreeze()
	{
		myRigidbody.simulated = storeSimulated;
	}

	/// <summary>
	/// Restore reads these values positionally in the same sequence, so overrides that call the
	/// base must keep their own writes and reads in matching order.
	/// </summary>
	public virtual void SaveObjectState(BinaryWriter writer)
	{
		writer.WriteTransform(base.transform);
		writer.Write(myRigidbody.velocity);
		writer.Write(myRigidbody.isKinematic);
		writer.Write(myRigidbody.simulated);
		writer.Write(storeSimulated);
		writer.Write(lastGravity);
		writer.Write(activePhysics);
		writer.WriteReference(gravityOverride);
	}

	public virtual void RestoreObjectState(BinaryReader reader)
	{
		reader.ReadTransform(base.transform);
		myRigidbody.velocity = reader.ReadVector2();
		myRigidbody.isKinematic = reader.ReadBoolean();
		myRigidbody.simulated = reader.ReadBoolean();
		storeSimulated = reader.ReadBoolean();
		lastGravity = reader.ReadVector2();
		activePhysics = reader.ReadBoolean();
		gravityOverride = reader.ReadReference<GravityController>();
	}
}
