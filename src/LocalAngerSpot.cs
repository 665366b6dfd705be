/*
 * Drives a circular trigger zone whose radius pulses on a sine wave between minRadius and
 * maxRadius. Start sets currentTime to a phase chosen by simpleStartSize. Update then advances
 * that time, resizes the collider and the Visuals_Radius child, and plays or pauses an optional
 * Animation according to animationBehavior and the flag set by Trigger.
 */
using System;
using System.IO;
using UnityEngine;

public class LocalAngerSpot : MonoBehaviour, ITriggerable, IResettable
{
	public enum StartSize
	{
		FromCurrentTime,
		Small,
		Big,
		MediumAndGrowing,
		MediumAndShrinking
	}

	public enum AnimationBehavior
	{
		AlwaysPlay,
		PlayWhenTriggered,
		PauseWhenTriggered
	}

	public float minRadius = 5f;

	public float maxRadius = 5f;

	public float pulsateCycleDuration = 1f;

	public float shatterStrength = 5f;

	public StartSize simpleStartSize;

	public AnimationBehavior animationBehavior;

	/// <summary>
	/// Only its position within one pulsateCycleDuration matters, so it may grow without bound.
	/// </summary>
	public float currentTime;

	private bool isTriggered;

	private CircleCollider2D circleCollider;

	private Transform visuals;

	private Material visualsMaterial;

	private Animation myAnim;

	/// <summary>
	/// -1 means no clip time was captured; OnDisable stores a time only when an Animation exists,
	/// which guards OnEnable's lookup.
	/// </summary>
	private float storedAnimationTime = -1f;

	private void Awake()
	{
		myAnim = GetComponent<Animation>();
		circleCollider = GetComponent<CircleCollider2D>();
		circleCollider.isTrigger = true;
		visuals = base.transform.Find("Visuals_Radius");
		visualsMaterial = visuals.GetComponent<Renderer>().material;
	}

	private void Start()
	{
		// Quarter-cycle offsets on the sine: Small at 3/4 gives sine -1 and minRadius, Big at 1/4
		// gives sine 1 and maxRadius, the Medium cases start at the midpoint rising or falling,
		// and FromCurrentTime keeps the serialized value.
		switch (simpleStartSize)
		{
		case StartSize.Small:
			currentTime = 3f * pulsateCycleDuration / 4f;
			break;
		case StartSize.Big:
			currentTime = pulsateCycleDuration / 4f;
			break;
		case StartSize.MediumAndGrowing:
			currentTime = 0f;
			break;
		case StartSize.MediumAndShrinking:
			currentTime = pulsateCycleDuration / 2f;
			break;
		}
		UpdateSize();
	}

	private void Update()
	{
		if (myAnim != null)
		{
			StartStopAnimation();
		}
		visuals.Rotate(Vector3.forward, Time.deltaTime * 10f);
		currentTime += Time.deltaTime;
		float radius = UpdateSize();
		circleCollider.radius = radius;
		visualsMaterial.SetFloat("_NoiseMoveFactor", radius);
	}

	private float UpdateSize()
	{
		// With minRadius 2, maxRadius 6 and a 4 s cycle, currentTime 1 gives phase π/2, sine 1 and
		// radius 6, so the visual scale is 14.1 per axis.
		float phase = Mathf.Repeat(currentTime / pulsateCycleDuration, 1f) * 2f * (float)Math.PI;
		float radius = Mathf.Lerp(minRadius, maxRadius, Mathf.Sin(phase) * 0.5f + 0.5f);
		visuals.localScale = Vector3.one * radius * 2f;
		visuals.localScale += Vector3.one * 2.1f;
		return radius;
	}

	private void StartStopAnimation()
	{
		// A speed of 0 is the paused state, which keeps the clip's time so resuming continues from
		// there.
		if (IsAnimationPaused())
		{
			switch (animationBehavior)
			{
			case AnimationBehavior.AlwaysPlay:
				PlayAnimation();
				break;
			case AnimationBehavior.PlayWhenTriggered:
				if (isTriggered)
				{
					PlayAnimation();
				}
				break;
			case AnimationBehavior.PauseWhenTriggered:
				if (!isTriggered)
				{
					PlayAnimation();
				}
				break;
			}
			return;
		}
		switch (animationBehavior)
		{
		case AnimationBehavior.AlwaysPlay:
			break;
		case AnimationBehavior.PlayWhenTriggered:
			if (!isTriggered)
			{
				PauseAnimation();
			}
			break;
		case AnimationBehavior.PauseWhenTriggered:
			if (isTriggered)
			{
				PauseAnimation();
			}
			break;
		}
	}

	private void PlayAnimation()
	{
		myAnim[myAnim.clip.name].speed = 1f;
		myAnim.Play();
	}

	private void PauseAnimation()
	{
		myAnim[myAnim.clip.name].speed = 0f;
	}

	private bool IsAnimationPaused()
	{
		return myAnim[myAnim.clip.name].speed == 0f;
	}

	public void Trigger(bool activated)
	{
		isTriggered = activated;
	}

	private void OnEnable()
	{
		if (storedAnimationTime >= 0f)
		{
			myAnim[myAnim.clip.name].time = storedAnimationTime;
		}
	}

	private void OnDisable()
	{
		if (myAnim != null)
		{
			storedAnimationTime = myAnim[myAnim.clip.name].time;
		}
	}

	public void SaveObjectState(BinaryWriter writer)
	{
		writer.Write(base.transform.position);
		writer.Write(currentTime);
		writer.Write(isTriggered);
		// Clip time is written only when an Animation exists, and restoring reads it under the
		// same condition, so the object must have the same components when restored.
		if (myAnim != null)
		{
			writer.Write(myAnim[myAnim.clip.name].time);
		}
	}

	public void RestoreObjectState(BinaryReader reader)
	{
		base.transform.position = reader.ReadVector3();
		currentTime = reader.ReadSingle();
		isTriggered = reader.ReadBoolean();
		if (myAnim != null)
		{
			myAnim[myAnim.clip.name].time = reader.ReadSingle();
			// Clearing the stored time stops a later OnEnable from overwriting the restored clip
			// time.
			storedAnimationTime = -1f;
		}
		UpdateSize();
	}
}
