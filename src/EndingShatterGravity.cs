/*
 * Every physics step writes gravity into the _Gravity property of each child renderer's material,
 * which are collected once in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndingShatterGravity : MonoBehaviour {
	
	public Vector3 gravity = new Vector3(-8.0f, 4.0f, 0.0f);
	
	List<Renderer> renderers = new List<Renderer>();
	
	void Start ()
	{
		renderers = new List<Renderer>(GetComponentsInChildren<Renderer>());
	}
	
	void FixedUpdate ()
	{
		foreach(Renderer r in renderers)
		{
			r.material.SetVector("_Gravity", gravity);
		}
	}
}
