/*
 * Controls the user's player. It loads voice clips named after the level, keeps its own audio
 * listener as the only active one, and turns direction input into a global gravity change while
 * grounded. Gravity changes are kept in step with the MirrorPlayer: the mirror rotates first and
 * is rolled back if this player cannot follow. While on a platform, the movement since the last
 * step is reported to every MovingPlatform before base physics runs.
 */
using UnityEngine;
using System.IO;

public class MainPlayer : Player
{
	private MovingPlatform[] platforms;             // Used when the player is on a platform
	private MirrorPlayer mirrorPlayer;
	private AudioListener myListener;
	private string startVoiceClipName;
	private string deathVoiceClipName;
	private AudioClip startVoiceClip;
	private AudioClip deathVoiceClip;
	private bool startVoicePlayed;
	private bool deathVoicePlayed;

	public void Awake()
	{
		base.Awake();
		// A level named X looks up the clips X_start and X_death.
		startVoiceClipName = Application.loadedLevelName + "_start";
		deathVoiceClipName = Application.loadedLevelName + "_death";
		startVoiceClip = VoiceOverCore.LoadVoiceFile(startVoiceClipName, false);
		deathVoiceClip = VoiceOverCore.LoadVoiceFile(deathVoiceClipName, false);
		myListener = GetComponentInChildren<AudioListener>();
	}

	public void Start()
	{
		base.Start();
		mirrorPlayer = (MirrorPlayer) FindObjectOfType(typeof(MirrorPlayer));
		platforms = FindObjectsOfType(typeof(MovingPlatform)) as MovingPlatform[];

		if (!startVoicePlayed)
		{
			// The start line plays 1.5 seconds in, and the flag stops it from being scheduled
			// twice.
			Invoke("PlayVoiceOver", 1.5f);
			startVoicePlayed = true;
		}
	}

	private void PlayVoiceOver()
	{
		VoiceOverCore.Play(startVoiceClipName, startVoiceClip);
	}

	public void OnEnable()
	{
		// Disabling every listener first leaves this player's listener as the only enabled one.
		foreach (AudioListener audioListener in FindObjectsOfType<AudioListener>())
		{
			audioListener.enabled = false;
		}
		myListener.enabled = true;
	}


    public override Vector2 PhysicsUpdate(Vector2 velocity)
    {
		if (platformFlag)
		{
			Vector3 offset = transform.position - previousPosition;
			Vector2 gravity = GetGravityVector();

			foreach (MovingPlatform platform in platforms)
			{
				// With gravity along x (y near zero), the player walks vertically, so the y offset
				// is reported; otherwise the x offset is reported.
				if (Mathf.Approximately(gravity.y, 0))
					platform.PlayerWalked(offset.y, GlobalEnums.Axis.Vertical);
				else
					platform.PlayerWalked(offset.x, GlobalEnums.Axis.Horizontal);
			}
		}

		velocity = base.PhysicsUpdate(velocity);
        return velocity;
    }
	
	private void Update()
	{
		if (LevelManager.Instance().freezeObjects)
		{
			myAnimator.SetFloat("RunSpeed", 0f);
			return;
		}
		
		PerimeterCheck();
		SpecialAnimationCheck();
	
		if (grounded)
		{
			Vector2 desiredGravity = LevelManager.Instance().gravityVector;
			float horizontal = InputManager.GetAxisRaw("GravityLeftRight");
			float vertical = InputManager.GetAxisRaw("GravityUpDown");

			// Up
			if (vertical >= 0.5f) {
				desiredGravity = Vector2.up;
			} else if (horizontal <= -0.5f) {
				desiredGravity = -Vector2.right;
			} else if (vertical <= -0.5f) {
				desiredGravity = -Vector2.up;
			} else if (horizontal >= 0.5f) {
				desiredGravity = Vector2.right;
			}

			if (desiredGravity != LevelManager.Instance().gravityVector)
			{
				bool canDo = true;
				// If the mirror cannot rotate, this player is not tried. If the mirror rotated but
				// this player fails, the mirror is undone.
				if (mirrorPlayer)
				{
					canDo = mirrorPlayer.DoRotation(desiredGravity);
				}
				int dAngle = GetGravityAngle(desiredGravity);
				if (canDo && !TryRotatingTo(dAngle, GravityZoneAttempt.None))
				{
					if (mirrorPlayer)
					{
						mirrorPlayer.UndoRotation();
					}
					canDo = false;
				}
				if (canDo)
				{
					LevelManager.Instance().SetGravity(desiredGravity);
					AudioManager.Instance().Play2D("gravity-changed");
					
					OnChangeGravity();
					if (mirrorPlayer)
					{
						mirrorPlayer.OnChangeGravity();
					}
					// Resets the child listener to world alignment after the player turns.
					myListener.gameObject.transform.eulerAngles = Vector3.zero;
				}
			}
		}
	}
	
	public override void OnLevelCompleted()
	{
		base.OnLevelCompleted();
		if (LevelManager.Instance().IsBargainingLevel())
		{
			transform.rotation = Quaternion.identity;
		}
	}

	public override void RestoreObjectState(BinaryReader reader)
	{
		base.RestoreObjectState(reader);
		// Only the first state restore plays the death line.
		if (!deathVoicePlayed)
		{
			VoiceOverCore.Play(deathVoiceClipName, deathVoiceClip);
			deathVoicePlayed = true;
		}
	}
}
