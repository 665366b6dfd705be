/*
 * StoreValues copies a GameObject's shared material, mesh name, local scale and local rotation
 * into serialized public fields. The component does nothing per frame.
 */
using System;
using UnityEngine;

public class RestoreMesh : MonoBehaviour {

	[HideInInspector]
	public Vector3 localScale;
	[HideInInspector]
	public Quaternion localRotation;
	[HideInInspector]
	public Material material;
	[HideInInspector]
	public String meshName;


	// Use this for initialization
	void Start () {
	
	}

	public void StoreValues(GameObject go)
	{
		material = go.GetComponent<MeshRenderer> ().sharedMaterial;
		// Only the mesh's name is kept, not a reference to the mesh.
		meshName = go.GetComponent<MeshFilter> ().sharedMesh.name;
		localScale = go.transform.localScale;
		localRotation = go.transform.localRotation;
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
