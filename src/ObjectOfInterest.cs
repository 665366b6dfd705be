using UnityEngine;

/// <summary>
/// Attached to objects that NPCs like Monty should pay attention to
/// </summary>
public class ObjectOfInterest : MonoBehaviour {
	/// <summary>
	/// Read by ProceduralAnimation: only noticeable objects draw the head, and TakeObject clears
	/// this flag.
	/// </summary>
	public bool noticeable;

	private void Start() {

	}

	private void Update() {

	}
}
