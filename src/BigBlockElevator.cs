using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Slows a block to elevatorSpeed while a player under opposite gravity pushes it from below, and
/// restores its normal speed limit otherwise.
/// </summary>
public class BigBlockElevator : MonoBehaviour {
	[Tooltip("Maximum speed of the BigSpikeBlock when the player rides on it [in units per second]")]
	public float elevatorSpeed = 2.6f;

	private float regularSpeedLimit;
	
	private bool playerVelocityReset;
	private PhysicsSimulatedObject myPhysBody;
	private List<BoxCollider2D> myColliders;

	private Player player;
	private Collider2D playerCollider;

	void Start () {
		player = FindObjectOfType<MainPlayer>();
		playerCollider = player.GetComponent<Collider2D>();
		myPhysBody = this.RequireComponent<PhysicsSimulatedObject>();
		myColliders = new List<BoxCollider2D>();

		foreach (BoxCollider2D col in myPhysBody.GetComponents<BoxCollider2D>()) {
			if (!col.isTrigger) {
				myColliders.Add(col);
			}
		}

		// Kept so every exit path can restore the block's own limit after riding.
		regularSpeedLimit = myPhysBody.maxSpeed;
		playerVelocityReset = false;
	}

	/// <summary>
	/// Entry runs the same check so the speed cap applies on the first contact frame.
	/// </summary>
	void OnCollisionEnter2D(Collision2D collision) {
		OnCollisionStay2D(collision);
	}

	void OnCollisionStay2D(Collision2D collision) {
		if (collision.gameObject != player.gameObject) { return; }
		
		Vector2 gravity = myPhysBody.GetGravityVector();
		Vector2 playerGravity = player.GetGravityVector();

		// A dot product below -0.5 means the two gravity vectors point more than 120 degrees
		// apart.
		if (Vector2.Dot(gravity, playerGravity) < -0.5f) { // player and pusher undergo gravity with "opposing" directions
			bool touchedAnyMyColliders = false;

			foreach (BoxCollider2D col in myColliders) {
				if (Utilities.DoObjectsTouchInDirection(playerCollider, col, playerGravity)) {
					touchedAnyMyColliders = true;
					break;
				}
			}
			
			if (touchedAnyMyColliders) { // player is touching this pusher from below
				myPhysBody.maxSpeed = elevatorSpeed;

				// The player's velocity is zeroed only once per ride, so later frames leave their
				// movement alone until contact breaks.
				if (!playerVelocityReset) {
					Vector2 playerVelocity = player.Rigidbody().velocity;
					
					// Under sideways gravity the push runs along x, so only x is cleared;
					// otherwise y is.
					if (Mathf.Abs(playerGravity.x) > 0.0f) { // player is affected by left or right gravity => it's running agains the elevator
						playerVelocity.x = 0.0f;
					} else { // not affected by left or right gravity => it's jumping/falling
						playerVelocity.y = 0.0f;
					}

					player.Rigidbody().velocity = playerVelocity;
					playerVelocityReset = true;
				}
			} else { // player is no longer touching the pusher
				myPhysBody.maxSpeed = regularSpeedLimit;
				playerVelocityReset = false;
			}
		} else { // player is now directly stepping on the pusher
			myPhysBody.maxSpeed = regularSpeedLimit;
			playerVelocityReset = false;
		}
	}

	void OnCollisionExit2D(Collision2D collision) {
		if (collision.gameObject == player.gameObject) { // player has gotten off of this pusher, reset movement
			myPhysBody.maxSpeed = regularSpeedLimit;
			playerVelocityReset = false;
		}
	}
}
