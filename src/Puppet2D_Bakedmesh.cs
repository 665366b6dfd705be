/*
 * Runs in edit mode too: each frame it bakes the skinned mesh and moves each child to the baked
 * vertex with the same index, skipping vertices whose x is NaN.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Puppet2D_Bakedmesh : MonoBehaviour
{
	void Start()
	{
		skin =  transform.GetComponent<SkinnedMeshRenderer>();	
	}
	
	void Update ()
	{
	
		if(skin)
		{
			Mesh tempmesh = new Mesh();
			skin.BakeMesh(tempmesh);
			//Bones
			int cnt = 0;
			// Children are matched to vertices only by their order, so the third child follows
			// vertex 2.
			foreach(Transform ctrl in transform)
			{
				if(!float.IsNaN(tempmesh.vertices[cnt].x))
					ctrl.localPosition= tempmesh.vertices[cnt];
				else
				Debug.LogWarning("vertex "+cnt+" is corrupted");
				cnt ++;
			}
			DestroyImmediate(tempmesh);
		}
	}

	public SkinnedMeshRenderer skin ;
}
