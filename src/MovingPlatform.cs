/*
 * Moves a platform along one world axis in step with the player's walking. The platform's
 * rigidbody is dynamic while pushed and kinematic when idle, and a movement sound plays while it
 * moves. PlayerWalked sets a flag that FixedUpdate consumes and clears, so the platform stays
 * dynamic only for fixed steps in which a walk arrived. While the player overlaps the trigger, the
 * collider uses a low-friction material.
 */
using System.IO;
using UnityEngine;

public class MovingPlatform : MonoBehaviour, IResettable
{
	/// <summary>
	/// Indexed by the Axis value: 0 selects right and 1 selects up.
	/// </summary>
	private static readonly Vector3[] axisVector = new Vector3[2]
	{
		Vector3.right,
		Vector3.up
	};

	public GlobalEnums.Axis axis;

	private bool isMovingThisFrame;

	public PhysicsMaterial2D materialNormal;

	public PhysicsMaterial2D materialLowFriction;

	public bool inverted = true;

	public float speedFactor = 1f;

	private Rigidbody2D myRigidbody;

	private Collider2D myCollider;

	private AudioSource myAudioSource;

	private void Awake()
	{
		myRigidbody = this.RequireComponent<Rigidbody2D>();
		myCollider = this.RequireComponent<Collider2D>();
		myAudioSource = this.RequireComponent<AudioSource>();
	}

	private void Start()
	{
		Utilities.LockObjectOnAxis(base.gameObject, axis);
	}

	private void FixedUpdate()
	{
		if (!isMovingThisFrame)
		{
			myRigidbody.isKinematic = true;
			if (myAudioSource.isPlaying)
			{
				myAudioSource.Stop();
			}
		}
		isMovingThisFrame = false;
	}

	public void PlayerWalked(float distance, GlobalEnums.Axis playerAxis)
	{
		if (playerAxis != axis)
		{
			return;
		}
		if (!Mathf.Approximately(distance, 0f))
		{
			// For example, distance 0.5, speedFactor 2 and inverted on axis 0 give an offset of
			// (-1, 0, 0).
			Vector3 vector = axisVector[(int)axis] * distance * speedFactor;
			vector *= ((!inverted) ? 1 : (-1));
			myRigidbody.MovePosition(base.transform.position + vector);
			myRigidbody.isKinematic = false;
			isMovingThisFrame = true;
			if (!myAudioSource.isPlaying)
			{
				myAudioSource.Play();
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.GetComponent<Player>())
		{
			myCollider.sharedMaterial = materialLowFriction;
			// Toggling the collider off and on makes the physics engine pick up the new material
			// at once.
			myCollider.enabled = false;
			myCollider.enabled = true;
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (other.GetComponent<Player>())
		{
			myCollider.sharedMaterial = materialNormal;
			myCollider.enabled = false;
			myCollider.enabled = true;
		}
	}

	public void SaveObjectState(BinaryWriter writer)
	{
		writer.WriteTransform(base.transform);
		writer.Write(isMovingThisFrame);
		Animation component = GetComponent<Animation>();
		if (component != null)
		{
			writer.Write(component[component.clip.name].time);
		}
	}

	public void RestoreObjectState(BinaryReader reader)
	{
		reader.ReadTransform(base.transform);
		isMovingThisFrame = reader.ReadBoolean();
		// The normal material is restored whatever the player's overlap was when saved.
		myCollider.sharedMaterial = materialNormal;
		Animation component = GetComponent<Animation>();
		if (component != null)
		{
			component[component.clip.name].time = reader.ReadSingle();
		}
	}
}
