using System.IO;
using UnityEngine;

/// <summary>
/// Base of the level characters: walks along the floor with the "LeftRight" axis, checks its
/// footing in the gravity direction, turns its body to the gravity when there is room, and dies.
/// </summary>
public class Player : PhysicsSimulatedObject
{
	public enum CauseOfDeath { DeathTrigger, BlackWall, Depression }

	public float runSpeed = 7f;

	protected Animator myAnimator;
	protected bool grounded;
	protected bool platformFlag;					// Standing on a MovingPlatform.
	protected Vector3 previousPosition;				// Position at the start of the last physics step.
	protected int angle;							// Body rotation in degrees: 0, 90, 180 or 270.

	private const float groundDistance = 0.1f;		// How far past the feet the floor is looked for.
	private const float skin = 0.05f;				// Contacts closer than this do not block a turn.

	private Collider2D myCollider;
	private bool dead;
	private float facing = 1f;
	private GravityZoneAttempt zoneAttempt = GravityZoneAttempt.None;

	public new void Awake()
	{
		base.Awake();
		myAnimator = GetComponentInChildren<Animator>();
		myCollider = GetComponent<Collider2D>();
	}

	public void Start()
	{
		angle = BodyAngle();
		previousPosition = transform.position;
	}

	public override Vector2 PhysicsUpdate(Vector2 velocity)
	{
		previousPosition = transform.position;
		if (zoneAttempt != GravityZoneAttempt.None)
		{
			TryRotatingTo(GetGravityAngle(), zoneAttempt);
		}

		Vector2 gravity = GetGravityVector().normalized;
		float input = InputManager.GetAxis("LeftRight");
		if (input != 0f) facing = Mathf.Sign(input);
		myAnimator.SetFloat("RunSpeed", Mathf.Abs(input));

		// The speed along the floor comes from the input; the fall along gravity is kept.
		return gravity * Vector2.Dot(velocity, gravity) + Floor(gravity) * (input * runSpeed);
	}

	/// <summary>
	/// Grounded when a solid collider lies just past the feet in the gravity direction.
	/// </summary>
	public void PerimeterCheck()
	{
		Vector2 gravity = GetGravityVector().normalized;
		Vector2 floor = Floor(gravity);
		Bounds b = myCollider.bounds;
		Vector2 feet = (Vector2)b.center + gravity * Extent(b, gravity);
		Vector2 side = floor * (Extent(b, floor) - skin);

		Collider2D ground = SolidIn(feet + side, feet + gravity * groundDistance - side);
		grounded = ground != null;
		platformFlag = grounded && ground.GetComponent<MovingPlatform>() != null;
	}

	public void SpecialAnimationCheck()
	{
		myAnimator.SetBool("Grounded", grounded);
	}

	/// <summary>
	/// Turns the body about its center to the angle; with no room it stays as it was. A blocked
	/// turn for a gravity zone is tried again every physics step.
	/// </summary>
	public bool TryRotatingTo(int newAngle, GravityZoneAttempt attempt)
	{
		if (newAngle != angle)
		{
			Vector3 position = transform.position;
			Quaternion rotation = transform.rotation;
			transform.RotateAround(GetCenter(), Vector3.forward, newAngle - angle);

			Bounds b = myCollider.bounds;
			Vector2 inset = new Vector2(skin, skin);
			if (SolidIn((Vector2)b.min + inset, (Vector2)b.max - inset) != null)
			{
				transform.position = position;
				transform.rotation = rotation;
				if (attempt != GravityZoneAttempt.None) zoneAttempt = attempt;
				return false;
			}
			angle = newAngle;
		}
		zoneAttempt = GravityZoneAttempt.None;
		return true;
	}

	public override void SetGravityController(GravityController controller)
	{
		base.SetGravityController(controller);
		TryRotatingTo(GetGravityAngle(), GravityZoneAttempt.Enter);
	}

	public override void RemoveGravityController(GravityController controller)
	{
		base.RemoveGravityController(controller);
		TryRotatingTo(GetGravityAngle(), GravityZoneAttempt.Exit);
	}

	public void OnChangeGravity()
	{
		// The body falls towards its new floor from rest.
		myRigidbody.velocity = Vector2.zero;
		grounded = false;
	}

	public Vector3 GetCenter()
	{
		return myCollider.bounds.center;
	}

	public Vector2 GetFacing()
	{
		return Floor(GetGravityVector().normalized) * facing;
	}

	public Animator GetAnimator()
	{
		return myAnimator;
	}

	/// <summary>
	/// Only the first kill counts until the level resets.
	/// </summary>
	public void Kill(CauseOfDeath cause)
	{
		if (dead) return;
		dead = true;
		LevelManager.Instance().OnPlayerDeath(cause, this);
	}

	public bool IsDead()
	{
		return dead;
	}

	public virtual void OnLevelCompleted()
	{
		myRigidbody.velocity = Vector2.zero;
		myAnimator.SetFloat("RunSpeed", 0f);
	}

	public virtual void OnCollisionEnter2D(Collision2D collision)
	{
		if (collision.gameObject.CompareTag("DeathTrigger")) Kill(CauseOfDeath.DeathTrigger);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("DeathTrigger")) Kill(CauseOfDeath.DeathTrigger);
	}

	public override void RestoreObjectState(BinaryReader reader)
	{
		base.RestoreObjectState(reader);
		angle = BodyAngle();
		dead = false;
		zoneAttempt = GravityZoneAttempt.None;
	}

	private int BodyAngle()
	{
		return Mathf.RoundToInt(transform.eulerAngles.z / 90f) * 90 % 360;
	}

	// The floor runs to the right of the gravity direction: right for gravity down.
	private static Vector2 Floor(Vector2 gravity)
	{
		return new Vector2(-gravity.y, gravity.x);
	}

	// Half the size of the bounds along an axis direction.
	private static float Extent(Bounds b, Vector2 direction)
	{
		return Mathf.Abs(direction.x) * b.extents.x + Mathf.Abs(direction.y) * b.extents.y;
	}

	// The first solid collider in the area that is not part of this player.
	private Collider2D SolidIn(Vector2 pointA, Vector2 pointB)
	{
		foreach (Collider2D c in Physics2D.OverlapAreaAll(pointA, pointB))
		{
			if (!c.isTrigger && c.GetComponentInParent<Player>() != this) return c;
		}
		return null;
	}
}
