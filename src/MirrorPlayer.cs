/*
 * Runs the mirrored copy of the player. It offers a save-and-undo rotation that MainPlayer uses to
 * keep gravity changes in sync. Touching the MainPlayer completes the level, and each frame
 * afterwards its visual shrinks, turns and fades toward the other player.
 */
using UnityEngine;
using System.Collections.Generic;

public class MirrorPlayer : Player
{
	private int undoAngle;
	private Vector3 undoPosition;
	public GameObject uiOverlay;
	private Transform meeter;
	private List<Material> materials = new List<Material>();
	private List<Color> orgColor = new List<Color>();
	private Color fadeColor = new Color(0, 0, 0, 0);


	public void Awake()
	{
		base.Awake();

		if (uiOverlay != null)
		{
			Instantiate(uiOverlay);
		}
	}
	
	private void Update()
	{
		if (meeter != null)
		{
			// Moves toward a point 1.5 units below the other player, turning at most 4 degrees per
			// frame. This runs before the freeze check, so it continues while objects are frozen.
			myAnimator.transform.position = Vector3.MoveTowards(myAnimator.transform.position, meeter.position - myAnimator.transform.up * 1.5f, .1f);
			myAnimator.transform.rotation = Quaternion.RotateTowards(myAnimator.transform.rotation, meeter.rotation, 4);
			myAnimator.transform.localScale = Vector3.MoveTowards(myAnimator.transform.localScale, Vector3.one * 0.1f, 0.05f);
			
			for (int i = 0 ; i < materials.Count ; i++)
			{
				materials[i].color = Color.Lerp(materials[i].color, fadeColor, Time.deltaTime * 6);
			}
		}

		if (LevelManager.Instance().freezeObjects)
		{
			return;
		}
		
		PerimeterCheck();
		SpecialAnimationCheck();
	}

	public bool DoRotation(Vector2 desiredGravity)
	{
		// Saves the angle and position so that UndoRotation can restore them if the main player
		// cannot rotate.
		undoAngle = angle;
		undoPosition = transform.position;
		int dAngle = GetGravityAngle(desiredGravity);
		return TryRotatingTo(dAngle, GravityZoneAttempt.None);
	}

	public void UndoRotation()
	{
		// Turning by undoAngle - angle reverses the rotation exactly: going from 180 back to 90
		// turns by -90.
		transform.RotateAround(GetCenter(), Vector3.forward, undoAngle - angle);
		angle = undoAngle;
		transform.position = undoPosition;
	}

	private void GetMaterials()
	{
		// Get the renderes to determin the original opacacity
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		
		foreach(Renderer renderer in renderers)
		{
			if (renderer.material.HasProperty("_Color"))
			{
				materials.Add(renderer.material);
				orgColor.Add(renderer.material.color);
			}
		}
	}
	
	public override void OnCollisionEnter2D(Collision2D collision)
	{
		base.OnCollisionEnter2D(collision);

		MainPlayer player;
		if (player = collision.gameObject.GetComponent<MainPlayer>())
		{
			GetMaterials();
			meeter = collision.transform;
			player.GetAnimator().SetBool("Kill", true);
			// With the collider off, later contacts cannot complete the level again.
			GetComponent<Collider2D>().enabled = false;
			LevelManager.Instance().OnLevelCompleted();
		}
	}
}
