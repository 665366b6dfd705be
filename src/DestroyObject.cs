using UnityEngine;
using System.Collections.Generic;

public class DestroyObject : MonoBehaviour {
	public List<GameObject> gameObjectsToDestroy = new List<GameObject>();
	
	public float waitTime = 0.1f;
	
	// Use this for initialization
	void Start () {
		// Invoke looks the method up by name, so renaming it silently breaks the delay.
		Invoke("_DestroyGameObject", waitTime);
	}
	
	
	void _DestroyGameObject() {
		foreach(GameObject thisGameObject in gameObjectsToDestroy) {
			Destroy(thisGameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
