/*
 * Permanently shatters a fixed set of objects around a point and widens the shatter as the player
 * walks toward that point from the left. Start builds and runs the Shatterizer once, and Update
 * pushes its parameters every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndingMovingShatterizer : MonoBehaviour {

	public List<GameObject> shatterObjects = new List<GameObject> ();

	public float startRadius;
	public float radiusOffset;
	public float strength;
	public float alphaFalloffFactor;
	public Transform position;

	public Transform leftEnd;

	Shatterizer shatterizer;
	StoryPlayer player;

	float radius;
	
	void Start ()
	{
		shatterObjects.RemoveAll (item => item == null);

		player = FindObjectOfType<StoryPlayer> ();

		radius = startRadius;

		shatterizer = Shatterizer.New (Shatterizer.ShatterMode.Permanent);
		shatterizer.AddObjects (shatterObjects);
		shatterizer.radius = startRadius;
		shatterizer.strength = strength;
		shatterizer.origin = position.position;
		shatterizer.alphaFalloffFactor = alphaFalloffFactor;
		shatterizer.Run ();
	}
	
	void Update ()
	{
		// The radius only changes while the player's x lies between leftEnd and the shatter point.
		if (player.transform.position.x < position.position.x) {
			if (player.transform.position.x > leftEnd.position.x) {
				// The radius can only grow. With the player 4 units away, radiusOffset 1 and
				// radius 3, it becomes 5, and walking back never shrinks it.
				radius = Mathf.Max (radius, Vector3.Distance (player.transform.position, position.position) + radiusOffset);
				shatterizer.radius = radius;
			}
		}

		shatterizer.UpdateShatterParameters ();
	}
}
