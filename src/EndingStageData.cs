/*
 * Runs one timed shatter stage of the ending. Awake builds a permanent Shatterizer over the stage
 * objects, then StartStage and per-frame UpdateStage calls tween its radius through a small state
 * machine. The stage makes these calls itself when standalone, and other code must make them
 * otherwise. Start and wait points are broadcast with SendMessage to this object and to every
 * shatter and trigger object.
 */
using UnityEngine;
using System.Collections.Generic;


public class EndingStageData : MonoBehaviour {
	
	public List<GameObject> shatterObjects = new List<GameObject>();
	public List<GameObject> triggerObjects = new List<GameObject>();
	
	
	public float shatterStrength = 1.0f;
	public float shatterRadius = 10.0f;
	public float shatterAlphaFalloff = 1.0f;
	public float shatterTime = 1.0f;
	public float shatterRotation = 1.0f;
	public float wait = 1.0f;
	public Color lightColor = Color.white;
	
	public enum ShatterType
	{
		OneZero,
		ZeroOneWaitZero
	}
	
	public float startTimeStamp;
	public ShatterType type;
	
	public Transform shatterPos;
	public bool standalone;
	public bool selfDestruct;
	public bool disableShatterGOOnStart;
	
	public EndingStageData nextStage;

	public bool changeLightColor;

	[HideInInspector]
	public EndingLightFader lightFader;
	[HideInInspector]
	public EndingLightFader lightFaderDark;
	
	enum State
	{
		Ready,
		Wait,
		OneZero,
		ZeroOne,
		Finished
	}
	
	State state;
	Shatterizer shatterizer;
	
	float waitCounter;
	
	
	float oneZero_t;
	float oneZero_orgRadius;
	float zeroOne_t;
	float zeroOne_orgRadius;

	bool _didLightFade;
	

	public void EnableShatterObjects(bool inState)
	{
		foreach (GameObject o in shatterObjects) {
			o.SetActive(inState);
		}
		foreach (GameObject o in triggerObjects) {
			o.SetActive(inState);
		}
	}

	void Awake ()
	{
		// Setup runs in Awake, so the Shatterizer exists before any other component's Start can
		// call StartStage.
		Setup ();
		if (disableShatterGOOnStart) {
			EnableShatterObjects(false);
		}
	}

	
	void Start ()
	{
		if (standalone) {
			StartStage();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (standalone) {
			UpdateStage();
		}
	}
	
	void Setup()
	{
		
		if (shatterPos == null) {
			shatterPos = transform;
		}
		
		shatterObjects.RemoveAll(item => item == null);
		triggerObjects.RemoveAll(item => item == null);
		
		shatterizer = Shatterizer.New (Shatterizer.ShatterMode.Permanent);
		shatterizer.alphaFalloffFactor = shatterAlphaFalloff;
		shatterizer.origin = shatterPos.position;
		shatterizer.AddObjects (shatterObjects);

		shatterizer.rotationFactor *= shatterRotation;
		
		shatterizer.Run ();
		
		// OneZero stages start intact, with radius and strength at zero. ZeroOneWaitZero stages
		// start fully shattered at shatterRadius and shatterStrength.
		switch(type)
		{
		case ShatterType.OneZero:
			shatterizer.radius = 0.0f;
			shatterizer.strength = 0.0f;
			break;
			
		case ShatterType.ZeroOneWaitZero:
			shatterizer.radius = shatterRadius;
			shatterizer.strength = shatterStrength;
			break;
		}
		
		shatterizer.UpdateShatterParameters ();
	}
	
	public void StartStage ()
	{

		EnableShatterObjects (true);

		switch (type) {
		case ShatterType.OneZero:
			oneZero_orgRadius = shatterizer.radius;
			state = State.OneZero;
			break;
			
		case ShatterType.ZeroOneWaitZero:
			zeroOne_orgRadius = shatterizer.radius;
			state = State.ZeroOne;
			break;
			
		}

		gameObject.SendMessage ("OnStageStart", SendMessageOptions.DontRequireReceiver);
		foreach (GameObject o in shatterObjects) {
			o.SendMessage("OnStageStart", SendMessageOptions.DontRequireReceiver);
		}
		foreach (GameObject o in triggerObjects) {
			o.SendMessage("OnStageStart", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void UpdateStage()
	{
		shatterizer.origin = shatterPos.position;

		// Strength follows the radius, and Mathf.Lerp clamps the fraction: with shatterRadius 10,
		// a radius of 5 gives half of shatterStrength. The parameters are pushed before the state
		// step, so each frame shows the previous frame's radius.
		shatterizer.strength = Mathf.Lerp (0.0f, shatterStrength, shatterizer.radius / shatterRadius);
		shatterizer.UpdateShatterParameters ();
		
		if (state == State.ZeroOne) {
			ZeroOne ();
		}

		// These checks are sequential rather than else-if, so a stage can leave ZeroOne, count
		// wait time and start growing within the same frame.
		if (state == State.Wait) {
			waitCounter += Time.deltaTime;
			if (waitCounter >= wait) {
				state = State.OneZero;
			}
		}

		if (state == State.OneZero) {
			OneZero ();
		}
		
	}
	
	void OneZero()
	{
		if (oneZero_t <= 1.0f) {
			// t advances by deltaTime / shatterTime, so a shatterTime of 2 takes about two
			// seconds. SmoothStep clamps any overshoot past 1.
			oneZero_t += Time.deltaTime / shatterTime;
			shatterizer.radius = Mathf.Lerp(oneZero_orgRadius, shatterRadius, EaseInOut(oneZero_t, HARDNESS));
		} else {
			
			if(nextStage!=null)
			{
				nextStage.gameObject.SetActive(true);
			}

			if(selfDestruct)
			{
				Destroy(gameObject);
			}

		}
	}
	
	/// <summary>
	/// Shrinks the radius to zero. On the ZeroOneWaitZero path, oneZero_orgRadius keeps its default
	/// of zero, so the following OneZero phase regrows the radius from zero to shatterRadius.
	/// </summary>
	void ZeroOne()
	{
		if (zeroOne_t <= 1.0f) {
			zeroOne_t += Time.deltaTime / shatterTime;
			shatterizer.radius = Mathf.Lerp(zeroOne_orgRadius, 0.0f, EaseInOut(zeroOne_t, HARDNESS));
			// At three quarters of the shrink, the lights fade once: lightFader goes to lightColor
			// and the dark fader to lightColor scaled by 0.4, 0.6 and 0.8 per channel. Both faders
			// must be assigned whenever changeLightColor is set.
			if(zeroOne_t >= 0.75 && !_didLightFade && changeLightColor)
			{
				lightFader.SetTargetColor(lightColor);
				lightFaderDark.SetTargetColor(lightColor * new Color(0.4f, 0.6f, 0.8f, 1.0f));
				_didLightFade = true;
			}
		} else {
			gameObject.SendMessage ("OnStageWait", SendMessageOptions.DontRequireReceiver);
			foreach (GameObject o in shatterObjects) {
				o.SendMessage("OnStageWait", SendMessageOptions.DontRequireReceiver);
			}
			foreach (GameObject o in triggerObjects) {
				o.SendMessage("OnStageWait", SendMessageOptions.DontRequireReceiver);
			}
			state = State.Wait;
		}
	}
	
	
	const int HARDNESS = 0;
	
	/// <summary>
	/// Each hardness level reapplies SmoothStep and steepens the curve, so HARDNESS 0 means a
	/// single pass.
	/// </summary>
	float EaseInOut(float lerpFactor, int hardness)
	{
		float start = 0.0f;
		float end = 1.0f;
		
		float t = Mathf.SmoothStep (start, end, lerpFactor);
		
		for (int i = 0; i < hardness; i++) {
			t = Mathf.SmoothStep(start, end, t);
		}
		
		return t;
	}
}
