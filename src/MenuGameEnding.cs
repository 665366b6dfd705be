/*
 * Handles the menu's special game ending. When doSpecialEnding is set, this object loses its
 * LeaveGame component. Once the player collides with it, input is disabled and the shatter radius
 * grows until the game quits.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuGameEnding : MonoBehaviour {

	public static bool doSpecialEnding = false;

	public List<GameObject> shatterObjects = new List<GameObject>();
	
	public Transform shatterPosition;

	AudioSource myAudio;

	void OnEnable(){
		if (doSpecialEnding) {
			Destroy (GetComponent<LeaveGame>());
		}
	}

	void Start () {
		shatterizer = Shatterizer.New (Shatterizer.ShatterMode.Permanent);
		shatterizer.AddObjects (shatterObjects);
		shatterizer.alphaFalloffFactor = 2.0f;
		shatterizer.radius = 0.0f;
		shatterizer.rotationFactor = 0.0f;
		shatterizer.rotationSpeed = 0.0f;
		shatterizer.strength = 1.0f;
		shatterizer.origin = shatterPosition.position;

		shatterizer.Run ();

		myAudio = GetComponent<AudioSource> ();
	}

	bool startFading;

	Shatterizer shatterizer;

	void Update () {
		if (!startFading) {
			return;
		}

		if (!myAudio.isPlaying) {
			myAudio.Play();
		}
		// MoveTowards adds 0.05 per frame, so from zero the 12-unit quit threshold is reached
		// after 240 frames, or four seconds at 60 frames per second.
		shatterizer.radius = Mathf.MoveTowards (shatterizer.radius, 15.0f, 0.05f);
		shatterizer.UpdateShatterParameters ();
		
		if (shatterizer.radius >= 12.0f) {
			Debug.LogWarning("Quitting Game");
			QuitGameManager.QuitGame();
		}
	}
	
	void OnCollisionEnter2D(Collision2D other)
	{
		if (!doSpecialEnding) {
			return;	
		}
		if (other.gameObject.GetComponent<StoryPlayer> ()) {
			Debug.Log("Player entered");
			startFading = true;
			InputManager.Disable();
		}
	}
}
