/*
 * Builds and reshapes meshes in code. CreatePlane lays out a flat grid centred on the origin in
 * the XY plane. It stores the grid's size in static fields that the grid helpers read, so those
 * helpers only give meaningful results inside a CreatePlane call. SplitIntoIndividualTriangles
 * gives every triangle corner its own vertex so faces can carry separate normals, and it hands
 * skinned meshes to a variant that also copies bone weights. CombineSpikes merges matching scene
 * objects into one batched mesh.
 */
using UnityEngine;

public static class MeshFactory {
	/// <summary>
	/// Set by the latest CreatePlane call and read by GridCorner, GridUV and GridVertexIndex.
	/// </summary>
	private static float _meshWidth;
	private static float _meshHeight;
	private static int _gridWidth;
	private static int _gridHeight;

	/// <summary>
	/// Cell counts are rounded, so cells stretch to fit the exact size. For example, a 10 by 4
	/// plane with grid size 1.5 gets 7 by 3 cells.
	/// </summary>
	public static Mesh CreatePlane(float meshWidth, float meshHeight, float desiredGridSize) {
		int gridWidth = Mathf.RoundToInt(meshWidth/desiredGridSize);
		int gridHeight = Mathf.RoundToInt(meshHeight/desiredGridSize);
		return CreatePlane(meshWidth,meshHeight,gridWidth,gridHeight);
	}
	public static Mesh CreatePlane(float meshWidth, float meshHeight, int gridWidth, int gridHeight) {
		_meshWidth = meshWidth;
		_meshHeight = meshHeight;
		_gridWidth = gridWidth;
		_gridHeight = gridHeight;

		// There is one more vertex than cells along each side, and six indices per cell, so a 2 by
		// 1 grid has 3*2=6 vertices and 12 indices.
		int vertexCount = (gridWidth+1)*(gridHeight+1);
		int indexCount = gridWidth*gridHeight*6;

		Vector3[] vertices = new Vector3[vertexCount];
		Vector2[] uvs = new Vector2[vertexCount];
		int[] indices = new int[indexCount];
		Vector3[] normals = new Vector3[vertexCount];

		int k=0;
		
		for(int j=0;j<=gridHeight;j++) {
			for(int i=0;i<=gridWidth;i++) {
				vertices[k] = GridCorner(i,j);
				uvs[k] = GridUV(i,j);
				// All normals point along -z, the side from which the triangles below are
				// front-facing.
				normals[k] = Vector3.back;
				k++;
			}
		}
		k = 0;
		for(int j=0;j<gridHeight;j++) {
			for(int i=0;i<gridWidth;i++) {
				// Each cell splits into triangles (i,j),(i,j+1),(i+1,j) and
				// (i+1,j),(i,j+1),(i+1,j+1), both clockwise when seen from -z.
				indices[k++] = GridVertexIndex(i	,j);
				indices[k++] = GridVertexIndex(i,	j+1);
				indices[k++] = GridVertexIndex(i+1,	j);
				indices[k++] = GridVertexIndex(i+1,	j);
				indices[k++] = GridVertexIndex(i,	j+1);
				indices[k++] = GridVertexIndex(i+1, j+1);
			}
		}

		return new Mesh() {
			vertices = vertices,
			uv = uvs,
			triangles = indices,
			normals = normals,
		};
	}

	/// <summary>
	/// Spreads x across [-meshWidth/2, meshWidth/2] and y likewise. For width 10 with 5 cells, x=0
	/// maps to -5 and x=5 maps to 5.
	/// </summary>
	private static Vector3 GridCorner(int x, int y) {
		return new Vector3(
			((float)x)*_meshWidth/_gridWidth - _meshWidth*0.5f,
			((float)y)*_meshHeight/_gridHeight - _meshHeight*0.5f,
			0
		);
	}
	/// <summary>
	/// UVs run from 0 to 1 across the whole grid, whatever its cell count.
	/// </summary>
	private static Vector2 GridUV(int x, int y) {
		return new Vector2(
			((float)x)/_gridWidth,
			((float)y)/_gridHeight
		);
	}
	/// <summary>
	/// Row-major layout with gridWidth+1 vertices per row, so for gridWidth 2, corner (1,1) is
	/// index 4.
	/// </summary>
	private static int GridVertexIndex(int x, int y) {
		return y*(_gridWidth+1) + x;
	}

	/// <summary>
	/// The vertex count becomes the index count, three per triangle, and the triangle list becomes
	/// 0,1,2 and so on. Only positions, the first UV set and normals are carried over.
	/// </summary>
	public static void SplitIntoIndividualTriangles(Mesh mesh,bool randomizeNormals=false) {
		if(mesh.boneWeights.Length>0) {
			SplitIntoIndividualTrianglesSkinnedMesh(mesh,randomizeNormals);
			return;
		}
		Vector3[] oldVertices = mesh.vertices;
		Vector2[] oldUVs = mesh.uv;
		Vector3[] oldNormals = mesh.normals;
		int[] oldTriangles = mesh.triangles;
		int indexCount = oldTriangles.Length;

		Vector3[] vertices = new Vector3[indexCount];
		Vector2[] uvs = new Vector2[indexCount];
		Vector3[] normals = new Vector3[indexCount];
		int[] triangles = new int[indexCount];

		for(int i=0;i<indexCount;i++) {
			vertices[i] = oldVertices[oldTriangles[i]];
			uvs[i] = oldUVs[oldTriangles[i]];
			normals[i] = oldNormals[oldTriangles[i]];
			triangles[i] = i;
		}

		if(randomizeNormals) {
			for(int i=0;i<indexCount;i+=3) {
				// One random normal per triangle, shared by its three corners, so each face shades
				// flat.
				normals[i] = normals[i+1] = normals[i+2] = Utilities.RandomNormalVector();
			}
		}

		// Vertices go first because Unity requires the uv and normal arrays to match the current
		// vertex count.
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.normals = normals;
		mesh.triangles = triangles;
	}

	/// <summary>
	/// Same split, also copying each corner's bone weight so the weight array matches the new
	/// vertex count.
	/// </summary>
	public static void SplitIntoIndividualTrianglesSkinnedMesh(Mesh mesh,bool randomizeNormals=false) {
		Vector3[] oldVertices = mesh.vertices;
		Vector2[] oldUVs = mesh.uv;
		Vector3[] oldNormals = mesh.normals;
		int[] oldTriangles = mesh.triangles;
		BoneWeight[] oldBoneWeights = mesh.boneWeights;
		int indexCount = oldTriangles.Length;

		Vector3[] vertices = new Vector3[indexCount];
		Vector2[] uvs = new Vector2[indexCount];
		Vector3[] normals = new Vector3[indexCount];
		int[] triangles = new int[indexCount];
		BoneWeight[] boneWeights = new BoneWeight[indexCount];

		for(int i=0;i<indexCount;i++) {
			vertices[i] = oldVertices[oldTriangles[i]];
			uvs[i] = oldUVs[oldTriangles[i]];
			normals[i] = oldNormals[oldTriangles[i]];
			triangles[i] = i;
			boneWeights[i] = oldBoneWeights[oldTriangles[i]];
		}

		if(randomizeNormals) {
			for(int i=0;i<indexCount;i+=3) {
				normals[i] = normals[i+1] = normals[i+2] = Utilities.RandomNormalVector();
			}
		}

		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.normals = normals;
		mesh.triangles = triangles;
		mesh.boneWeights = boneWeights;
	}

	/// <summary>
	/// Collects objects tagged DeathTrigger and named dyn_spikes, bakes the first MeshFilter on
	/// each object or its children into world space, and hides its SM_env_plane child. The new
	/// object sits at the origin with no rotation or scale, so world matrices keep the geometry in
	/// place. The material comes from the first match, and with no match the mesh stays empty.
	/// </summary>
	public static void CombineSpikes() {
        GameObject newGO = new GameObject("Batched Spikes");

        MeshRenderer ren = newGO.AddComponent<MeshRenderer>();
        MeshFilter filt = newGO.AddComponent<MeshFilter>();
        var combine = new System.Collections.Generic.List<CombineInstance>();
        
        bool setMaterial = false;
        var allSpikesGO = GameObject.FindGameObjectsWithTag("DeathTrigger");
        foreach(GameObject go in allSpikesGO)
        {
            if (go.name != "dyn_spikes")
			{
				continue;
			}
            if (!setMaterial)
            {
				// set the material for the new object
                ren.sharedMaterial = go.GetComponentInChildren<MeshRenderer>().sharedMaterial; 
                setMaterial = true;
            }

            CombineInstance ci = new CombineInstance();
			// combine the old meshes
            ci.mesh = go.GetComponentInChildren<MeshFilter>().sharedMesh;
			ci.transform = go.transform.localToWorldMatrix;
            combine.Add(ci);

			// disable the old spike plane
			go.transform.Find("SM_env_plane").gameObject.SetActive(false);
        }

		filt.mesh = new Mesh();
        // Merging sub-meshes yields one sub-mesh drawn with the single shared material.
        filt.mesh.CombineMeshes(combine.ToArray(), /*mergeSubMeshes*/true);
	}
}
