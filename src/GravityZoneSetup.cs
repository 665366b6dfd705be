using UnityEngine;
using UnityEngine.Events;

[ExecuteInEditMode]
public class GravityZoneSetup : MonoBehaviour {
	public float lineThickness = .2f;
	public Vector2 lineSpeed = new Vector2(0.0f, 0.0f);
	[HideInInspector]
	public Material lineMaterial;
	public TextureTypes lineMaterialTextureType = TextureTypes._MainTex;
	public Vector2 lineMaterialScaleFactor = new Vector2(1.0f, 1.0f);
	public enum TextureTypes {_MainTex, _AlphaTex, _MaskTex, _AlphaNoiseTex};
	public GameObject cornerPrefab;
	public float cornerSizeAdjustment = .2f;

	[HideInInspector]
	public Vector2 [] _bmMeshUVs = null; //Used to store UV mapping of base mesh in editor
	[HideInInspector]
	public Material _bmMeshMat = null;
	public Vector2 baseSpeed = new Vector2(0.0f, 0.0f);
	[HideInInspector]
	public Material bmMeshMat;
	public TextureTypes baseMaterialTextureType = TextureTypes._MainTex;
	public Vector2 baseMaterialScaleFactor = new Vector2(1.0f, 1.0f);
	public enum Direction {Left = 270, Right = 90, Up = 0, Down = 180 };
	private Direction gravity = Direction.Up;

	public float particleRate = 2.0f;
	public float particleBorderAdjustment = .3f;
	public float particleSpawnDepth = .35f;
	[HideInInspector]
	public float particleLifetime = .96f;
	private static Vector3[] particleRotation = new Vector3[4] {
		new Vector3(270.0f, 0.0f, 0.0f),
		new Vector3(360.0f, -90.0f, 90.0f),
		new Vector3(450.0f, -180.0f, 0.0f),
		new Vector3(360.0f, 90.0f, 90.0f)
	};
	private const float particleLifetimeFactor = .96f;
	[HideInInspector]
	public int vertexCount = 0; //Keep track of the number of vertices used in the base mesh
	[HideInInspector][SerializeField]
	private GameObject bm = null;
	[HideInInspector][SerializeField]
	private GameObject lm = null;
	[SerializeField][HideInInspector]
	private GameObject cm = null;
	[SerializeField][HideInInspector]
	private GameObject ps = null;

	private GravityZone gravityZone;
	private Vector2 baseOffset = new Vector2(0.0f, 0.0f);
	private Vector2 lineOffset = new Vector2(0.0f, 0.0f);
	float normalize = 10.0f;
	private static int [] _meshTriangles = new int[] {0, 2, 1, 2, 3, 1};
	private static Vector3[] _meshNormals = new Vector3[] {-Vector3.forward, -Vector3.forward, -Vector3.forward, -Vector3.forward};
	private Material _lineMaterial;
	private float _lineThickness;
	private GameObject _cornerPrefab;
	private float _cornerSizeAdjustment;
	private Vector3 _scale;
	private Direction _gravity;
	private float _emissionRate;
	private float _particleBorderAdjustment;
	private float _particleSpawnDepth;
	private float _particleRate;
	private Vector2 _baseMaterialScaleFactor;
	private Vector2 _lineMaterialScaleFactor;
	/// <summary>
	/// Sets the four border points of the base mesh
	/// </summary>
	/// <returns>The bounding points.</returns>
	Vector3 [] getBoundingPoints() {
		Vector3 [] bp = new Vector3[4];

		// Starts at the bottom right corner: localScale is the zone size, and right is negated, so
		// bp runs right-bottom, left-bottom, left-top, right-top.
		bp[0] = bm.transform.localPosition - (bm.transform.up * bm.transform.localScale.y / 2) - (bm.transform.right * -1 * bm.transform.localScale.x / 2);
		bp[1] = bp[0] + (bm.transform.right * -1 * bm.transform.localScale.x);
		bp[2] = bp[1] + bm.transform.up * bm.transform.localScale.y;
		bp[3] = bp[0] + bm.transform.up * bm.transform.localScale.y;
		return bp;
	}

	/// <summary>
	/// Updates the scale of the line material
	/// </summary>
	/// <param name="pos">Position of line</param>
	/// <param name="lmRef">Transform Reference</param>
	void updateLineMatScale(int pos, Transform lmRef) {
		Material lineMat = lmRef.GetComponent<MeshRenderer>().sharedMaterial;
		if (pos == 0 || pos == 2) {
			// Lines 0 and 2 run along the width, 1 and 3 along the height, so the texture repeats
			// once per unit of the side it covers; a width of 4 with factor 1 gives a scale of 4.
			lineMat.SetTextureScale(lineMaterialTextureType.ToString(), new Vector2(bm.transform.localScale.x * lineMaterialScaleFactor.x, 1 * lineMaterialScaleFactor.y));
		} else if (pos == 1 || pos == 3) {
			lineMat.SetTextureScale(lineMaterialTextureType.ToString(), new Vector2(bm.transform.localScale.y * lineMaterialScaleFactor.x, 1 * lineMaterialScaleFactor.y));
		}
		// Recorded so Update can tell when the line scale factor changes again.
		_lineMaterialScaleFactor = lineMaterialScaleFactor;
	}

	/// <summary>
	/// Updates the scale of the base mesh material
	/// </summary>
	void updateBaseMeshMatScale()
	{
		Material shared_bmMat = bm.GetComponent<MeshRenderer>().sharedMaterial;
		// With sideways gravity the noise texture scale swaps x and y, matching the UVs rotated by
		// 90 or 270 degrees.
		if (gravity == Direction.Up || gravity == Direction.Down) {
			shared_bmMat.SetTextureScale(baseMaterialTextureType.ToString(), new Vector2(bm.transform.localScale.x * baseMaterialScaleFactor.x, bm.transform.localScale.y * baseMaterialScaleFactor.y));

            if ( shared_bmMat.HasProperty(TextureTypes._AlphaNoiseTex.ToString())) {
				shared_bmMat.SetTextureScale(TextureTypes._AlphaNoiseTex.ToString(), new Vector2(bm.transform.localScale.x * baseMaterialScaleFactor.x, bm.transform.localScale.y * baseMaterialScaleFactor.y));
			}
		} else {
			shared_bmMat.SetTextureScale(baseMaterialTextureType.ToString(), new Vector2(bm.transform.localScale.x * baseMaterialScaleFactor.x, bm.transform.localScale.y * baseMaterialScaleFactor.y));
			if (shared_bmMat.HasProperty(TextureTypes._AlphaNoiseTex.ToString())) {
				shared_bmMat.SetTextureScale(TextureTypes._AlphaNoiseTex.ToString(), new Vector2(bm.transform.localScale.y * baseMaterialScaleFactor.y, bm.transform.localScale.x * baseMaterialScaleFactor.x));
			}
		}
		// Recorded so Update can tell when the scale factor changes again.
		_baseMaterialScaleFactor = baseMaterialScaleFactor;
	}

	/// <summary>
	/// Clones the line material
	/// </summary>
	/// <param name="lmRef">Transform Reference</param>
	void cloneLineMat(Transform lmRef) {
		MeshRenderer lmr = lmRef.GetComponent<MeshRenderer>();
		// Each line gets its own copy, so changing one line's scale or offset does not touch the
		// shared asset or the other lines.
		lmr.sharedMaterial = new Material(lineMaterial);
		lmr.sharedMaterial.name = "Generated Line Material";
	}

    /// <summary>
    /// Clones the base mesh material
    /// </summary>
	void cloneBaseMeshMat() {
		MeshRenderer lmr = bm.GetComponent<MeshRenderer>();
		lmr.sharedMaterial = new Material(bmMeshMat);
		lmr.sharedMaterial.name = "Generated Base Mesh Material";
	}

	/// <summary>
	/// Generates the line mesh
	/// </summary>
	/// <returns>The line mesh.</returns>
	/// <param name="pos">Position of Line</param>
	/// <param name="vertices">Vertices.</param>
	/// <param name="border">Border.</param>
	Mesh generateLineMesh(int pos, Vector3[] vertices, Transform border) {
		Mesh nm;
		Vector3 offset = new Vector3(1.0f, 1.0f, 1.0f);
		Vector3[] lineVertices = new Vector3[4];
		// Without a corner child the line is stretched by the corner scale on each end; with one,
		// offset is zero and the line stops at the corner points.
		if (border.transform.childCount > 0) {
			offset = new Vector3(0.0f, 0.0f, 0.0f);
		}
		nm = new Mesh();
		if (pos == 0) {
			Vector3 lineThicknessAxis = bm.transform.up * lineThickness / 2;
			Vector3 mainAxis = bm.transform.right * (border.localScale.x*offset.x) / 2;
			lineVertices[0] = vertices[0] - (lineThicknessAxis + mainAxis);
			lineVertices[1] = vertices[1] - (lineThicknessAxis - mainAxis);
			// Vertices 2 and 3 sit one full thickness further along up, centred on the border by
			// the half-thickness shift.
			lineVertices[2] = (vertices[0] + (bm.transform.up * lineThickness)) - (lineThicknessAxis + mainAxis);
			lineVertices[3] = (vertices[1] + (bm.transform.up * lineThickness)) - (lineThicknessAxis - mainAxis);
			Vector2[] uvs = new Vector2 [4]
			{
				new Vector2(1,1),
				new Vector2(0,1),
				new Vector2(1,0),
				new Vector2(0,0)
			};
			//Assign values to line mesh and return it
			nm.vertices = lineVertices;
			nm.triangles = _meshTriangles;
			nm.normals = _meshNormals;
			nm.uv = uvs;
		}
		else if (pos == 1) {
			Vector3 lineThicknessAxis = bm.transform.right * -1 * lineThickness / 2;
			Vector3 mainAxis = bm.transform.up * (border.localScale.y*offset.y) / 2;
			lineVertices[0] = vertices[1] - (lineThicknessAxis - mainAxis);
			lineVertices[1] = (vertices[1] + (bm.transform.right * -1 * lineThickness)) - (lineThicknessAxis - mainAxis);
			lineVertices[2] = vertices[2] - (lineThicknessAxis + mainAxis);
			lineVertices[3] = (vertices[2] + (bm.transform.right * -1 * lineThickness)) - (lineThicknessAxis + mainAxis);
			Vector2[] uvs = new Vector2[4]
				{
					new Vector2(1,0),
					new Vector2(1,1),
					new Vector2(0,0),
					new Vector2(0,1)
			};

			//Assign values to line mesh and return it
			nm.vertices = lineVertices;
			nm.triangles = _meshTriangles;
			nm.normals = _meshNormals;
			nm.uv = uvs;
		}
		else if (pos == 2) {
			Vector3 lineThicknessAxis = bm.transform.up * lineThickness / 2;
			Vector3 mainAxis = bm.transform.right * (border.localScale.x*offset.x) / 2;
			lineVertices[0] = vertices[3] - (lineThicknessAxis + mainAxis);
			lineVertices[1] = vertices[2] - (lineThicknessAxis - mainAxis);
			lineVertices[2] = (vertices[3] + (bm.transform.up * lineThickness)) - (lineThicknessAxis + mainAxis);
			lineVertices[3] = (vertices[2] + (bm.transform.up * lineThickness)) - (lineThicknessAxis - mainAxis);
			Vector2[] uvs = new Vector2[4]
				{
					new Vector2(0,0),
					new Vector2(1,0),
					new Vector2(0,1),
					new Vector2(1,1)
			};

			//Assign values to line mesh and return it
			nm.vertices = lineVertices;
			nm.triangles = _meshTriangles;
			nm.normals = _meshNormals;
			nm.uv = uvs;
		}
		else if (pos == 3) {
			Vector3 lineThicknessAxis = bm.transform.right * -1 * lineThickness / 2;
			Vector3 mainAxis = bm.transform.up * (border.localScale.y*offset.y) / 2;

			lineVertices[0] = vertices[0] - (lineThicknessAxis - mainAxis);
			lineVertices[1] = (vertices[0] + (bm.transform.right * -1 * lineThickness)) - (lineThicknessAxis - mainAxis);
			lineVertices[2] = vertices[3] - (lineThicknessAxis + mainAxis);
			lineVertices[3] = (vertices[3] + (bm.transform.right * -1 * lineThickness)) - (lineThicknessAxis + mainAxis);
			Vector2[] uvs = new Vector2[4]
				{
					new Vector2(0,1),
					new Vector2(0,0),
					new Vector2(1,1),
					new Vector2(1,0)
			};
			//Assign values to line mesh and return it
			nm.vertices = lineVertices;
			nm.triangles = _meshTriangles;
			nm.normals = _meshNormals;
			nm.uv = uvs;
		}
		// Subdivided so the line has inner vertices rather than one quad.
		GentlyMad.SubdivideMesh.Subdivide(nm, 5);
		return nm;
	}

	/// <summary>
	/// Rotates the UVs of the base mesh so that textures will repeat correct in the indicated gravity directions
	/// </summary>
	void rotateBaseMeshUVs() {
		// Works on a copy so the mesh asset loaded from Resources is never changed.
		Mesh baseMesh = GameObject.Instantiate(bm.GetComponent<MeshFilter>().sharedMesh);
		baseMesh.name = "Generated Mesh";
		// Always rotates from the stored original UVs, so repeated calls do not add rotations up.
		Vector2[] bmUVs = (Vector2[])_bmMeshUVs.Clone();

		//Rotate UVs
		for (int i = 0; i < bmUVs.Length; i++) {
			// The Direction values are the angles in degrees, e.g. Left rotates the UVs by 270
			// about z.
			Quaternion rotation = Quaternion.Euler(0, 0, (int)gravity);
			bmUVs[i] = (Vector2) (rotation * bmUVs[i]);
		}

		//Set new UVs for
		baseMesh.uv = bmUVs;
		bm.GetComponent<MeshFilter>().sharedMesh = baseMesh;
		// Updated so Start can tell whether the base mesh still matches the loaded asset.
		vertexCount = baseMesh.vertexCount;
	}

	/// <summary>
	/// Sets the transforms for the gravity zone parent to be 1,1,1, mute the local transforms of the children, and set world transforms to be equal to the parents
	/// </summary>
	void setTransforms() {
		Vector3 parentPosition = transform.position;
		Quaternion parentRotation = transform.rotation;

		//Set the gravity zone's parent transform to have no scale.
		transform.localScale = new Vector3(1, 1, 1);

		bm.transform.position = parentPosition;
		bm.transform.rotation = parentRotation;

		lm.transform.position = parentPosition;
		lm.transform.rotation = parentRotation;
		lm.transform.localScale = new Vector3(1, 1, 1);

		cm.transform.position = parentPosition;
		cm.transform.rotation = parentRotation;
		cm.transform.localScale = new Vector3(1, 1, 1);
	}

	void Awake () {


	}

	void Start () {
		//Grab references to components.
		bm = transform.Find("Base").gameObject;
		lm = transform.Find("Lines").gameObject;
		cm = transform.Find("Corners").gameObject;
		ps = transform.Find("Particles").gameObject;

		//Auto set the gravity of the particle system based on the gravityZone's direction.
		gravityZone = GetComponent<GravityZone>();

		if (gravityZone != null) {
			// Particles move opposite to the zone's gravity: a Down zone gets Direction.Up.
			if (gravityZone.fixedGravityDirection.ToString() == "Down") {
				gravity = Direction.Up;
			} else if (gravityZone.fixedGravityDirection.ToString() == "Up"){
				gravity = Direction.Down;
			} else if (gravityZone.fixedGravityDirection.ToString() == "Left"){
				gravity = Direction.Right;
			} else if (gravityZone.fixedGravityDirection.ToString() == "Right"){
				gravity = Direction.Left;
			} else {
				Debug.Log ("Couldn't find GravityZone Script to automatically set particle direction");
			}

		}

		// Runs in play mode as well as edit mode, so the emitter is sized before anything else.
		adjustParticleSystem();
		if (!Application.isPlaying && Application.isEditor) {
			bool nullChild = false;

			//Grab default mat and create clone for line mesh.
			lineMaterial = Resources.Load("Materials/lineMaterial") as Material;
			_lineMaterial = new Material(lineMaterial);

			//Grab default mat and create clone for base mesh.
			bmMeshMat = Resources.Load("Materials/baseMeshMaterial") as Material;
			_bmMeshMat = new Material(bmMeshMat);
			GameObject baseMeshPrefab = (GameObject)Resources.Load ("Meshes/base", typeof(GameObject));
			Mesh baseMesh = GameObject.Instantiate(baseMeshPrefab.GetComponent<MeshFilter>().sharedMesh);
			// Rebuilds only when the base mesh is missing or no longer has the vertex count of the
			// loaded mesh, which keeps edits already made.
			if (bm.GetComponent<MeshFilter>().sharedMesh == null || baseMesh.vertexCount != vertexCount) {
				bm.GetComponent<MeshFilter>().sharedMesh = baseMesh;
				// These UVs must be saved before rotateBaseMeshUVs, which reads them as its
				// unrotated source.
				_bmMeshUVs = bm.GetComponent<MeshFilter>().sharedMesh.uv;
				cloneBaseMeshMat();
				updateBaseMeshMatScale();
				rotateBaseMeshUVs();
				vertexCount = baseMesh.vertexCount;
			}

			//Setup transforms
			setTransforms();
			// Check to see if any of these are null. Occurs when one is adjusted, not sure why.
			if (_bmMeshUVs == null) {
				Debug.Log ("bmmeshuvs");
				nullChild = true;
				_bmMeshUVs = bm.GetComponent<MeshFilter>().sharedMesh.uv; 
			}
			if (_bmMeshMat == null) {
				Debug.Log ("bmmat");
				nullChild = true;
				_bmMeshMat = bm.GetComponent<MeshRenderer>().sharedMaterial;
			}
			if (nullChild) {
				updateBaseMeshMatScale();
				rotateBaseMeshUVs();
				vertexCount = bm.GetComponent<MeshFilter>().sharedMesh.vertexCount;
				_bmMeshMat = bm.GetComponent<MeshRenderer>().sharedMaterial;
			}


			//Store references to adjustable values so that editor can determine when a value has changed
			_scale = new Vector3(bm.transform.localScale.x, bm.transform.localScale.y, bm.transform.localScale.z);
			_cornerPrefab = cornerPrefab;
			_cornerSizeAdjustment = cornerSizeAdjustment;
			_lineThickness = lineThickness;
			_gravity = gravity;
			_particleBorderAdjustment = particleBorderAdjustment;
			_particleRate = particleRate;
			_particleSpawnDepth = particleSpawnDepth;
			_baseMaterialScaleFactor = baseMaterialScaleFactor;
			_lineMaterialScaleFactor = lineMaterialScaleFactor;
			//Call getBoundingPoints to grab all border points. This will indicate to the generateLine function
			//if corners should be added
			Vector3[] borders = getBoundingPoints();
			//Generate corners if not defined
			if (cm.transform.childCount != 4) {
				for (int c = 0; c < 4; c++) {
					GameObject corner = new GameObject();
					corner.transform.position = borders[c];
					//Add cornerObjects to the new border (will only add if there is a prefab defined)
					if (cornerPrefab != null) {
						GameObject cornerObject = Instantiate(cornerPrefab, base.transform.position + borders[c], base.transform.rotation);
						cornerObject.transform.parent = corner.transform;
					}
					corner.name = "Corner " + (c+1);
					corner.transform.parent = cm.transform;
					corner.transform.position = base.transform.position + borders[c];
					// Corner scale uses the stored _cornerSizeAdjustment, equal to
					// cornerSizeAdjustment at this point.
					corner.transform.localScale = new Vector3(1, 1 , 1) * _cornerSizeAdjustment;
				}
			}

			//Generate lines if not defined
			if (lm.transform.childCount != 4) {
				for (int l = 0; l < 4; l++) {
					// Assumes four corners exist; line l uses corner l.
					Transform corner = cm.transform.GetChild(l);

					//Create new line parent
					GameObject nl = new GameObject();
					nl.transform.position = base.transform.position;
					nl.name = "Line " + (l + 1);
					nl.transform.parent = lm.transform;

					//Adds mesh data for the lines
					MeshFilter nf = nl.AddComponent<MeshFilter>();
					nf.mesh = generateLineMesh(l, borders, corner);
					MeshRenderer nlmr = nl.AddComponent<MeshRenderer>();
					nlmr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
					nlmr.receiveShadows = false;

					cloneLineMat(nl.transform);
					updateLineMatScale(l, nl.transform);
				}
			}
			else {
				for (int l = 0; l < 4; l++) {
					Transform line = lm.transform.GetChild(l).transform;
					if (line.GetComponent<MeshFilter>().sharedMesh == null) {
						Transform corner = cm.transform.GetChild(l);
						line.GetComponent<MeshFilter>().sharedMesh = generateLineMesh(l, borders, corner);
						cloneLineMat(line);
						updateLineMatScale(l, line);
					}
					else {
						// Meshes that exist are kept, but each line still gets a new material copy
						// so it is not shared with another zone, with its texture scale applied again.
						cloneLineMat(line);
						updateLineMatScale(l, line);
					}
				}
			}
			if (ps != null) {
				adjustParticleSystem();
			}
			if (bm != null) {
				cloneBaseMeshMat();
				updateBaseMeshMatScale();
			}
		}
	}

	/// <summary>
	/// Adjusts the particle system.
	/// </summary>
	void adjustParticleSystem() {
		//Get the particle system component
		ParticleSystem psp = ps.GetComponent<ParticleSystem> ();

		//Set default emission rate
		psp.emissionRate = particleRate;
		// With speed 1, a lifetime of 0.96 times the zone length keeps particles inside the zone;
		// a height of 5 gives 4.8 seconds.
		psp.startSpeed = 1f;
		switch (gravity) {
		//Handle adjustment for upward gravity
		case Direction.Up: 
			ps.transform.localRotation = Quaternion.Euler (particleRotation [2]);
			// The emitter spans the zone width less the border adjustment, e.g. 4 - 0.3 = 3.7, and
			// sits on the edge opposite the travel direction.
			ps.transform.localScale = new Vector3 (bm.transform.localScale.x - particleBorderAdjustment, particleSpawnDepth, 0f);
			ps.transform.localPosition = new Vector3 (0f, bm.transform.localScale.y/2, 0f);
			psp.startLifetime = bm.transform.localScale.y * particleLifetimeFactor;
			break;
		//Handle adjustment for downward gravity
		case Direction.Down:
			ps.transform.localRotation = Quaternion.Euler (particleRotation[0]);
			ps.transform.localScale = new Vector3 (bm.transform.localScale.x - particleBorderAdjustment, particleSpawnDepth, 0f);
			ps.transform.localPosition = new Vector3 (0f, -bm.transform.localScale.y/2, 0f);
			psp.startLifetime = bm.transform.localScale.y * particleLifetimeFactor;
			break;
		//Handle adjustment for left gravity
		case Direction.Left:
			ps.transform.localRotation = Quaternion.Euler (particleRotation[1]);
			// Sideways the emitter spans the height instead, and lifetime follows the width.
			ps.transform.localScale = new Vector3 (bm.transform.localScale.y - particleBorderAdjustment, particleSpawnDepth, 0f);
			ps.transform.localPosition = new Vector3 (bm.transform.localScale.x/2, 0f, 0f);
			psp.startLifetime = bm.transform.localScale.x * particleLifetimeFactor;
			break;
		//Handle adjustment for right gravity
		case Direction.Right:
			ps.transform.localRotation = Quaternion.Euler (particleRotation[3]);
			ps.transform.localScale = new Vector3 (bm.transform.localScale.y - particleBorderAdjustment, particleSpawnDepth, 0f);
			ps.transform.localPosition = new Vector3 (-bm.transform.localScale.x/2, 0f, 0f);
			psp.startLifetime = bm.transform.localScale.x * particleLifetimeFactor;
			break;
		}
		//Set current adjustable values to the private versions
		_particleRate = particleRate;
		_particleSpawnDepth = particleSpawnDepth;
		_particleBorderAdjustment = particleBorderAdjustment;
	}


    /// <summary>
    /// Compares material attributes to see if they're the same so that materials aren't reinstatiated everytime a value is adjusted in the editor
    /// </summary>
    /// <returns><c>true</c>, if materials are equal, <c>false</c> otherwise.</returns>
    /// <param name="mat1">First material</param>
    /// <param name="mat2">Second material</param>
    bool compareMaterials(Material mat1, Material mat2) {
		bool result = true;

		string texture = TextureTypes._AlphaNoiseTex.ToString();
		string alphaTex = TextureTypes._AlphaTex.ToString();
		string maskTex = TextureTypes._MaskTex.ToString();
		// Only colour and the three named textures are compared; other material changes are not
		// noticed.
		if (mat1.color != mat2.color)
			return false;
		if (mat1.HasProperty(texture) && mat2.HasProperty(texture)) {
			if (mat1.GetTexture(texture) != mat2.GetTexture(texture))
				return false;
		}
		else if (mat1.HasProperty(texture) || mat2.HasProperty(texture)) {
			return false;
		}
		if (mat1.HasProperty(alphaTex) && mat2.HasProperty(alphaTex)) {
			if (mat1.GetTexture(alphaTex) != mat2.GetTexture(alphaTex))
				return false;
		}
		else if (mat1.HasProperty(alphaTex) || mat2.HasProperty(alphaTex)) {
			return false;
		}
		if (mat1.HasProperty(maskTex) && mat2.HasProperty(maskTex)) {
			if (mat1.GetTexture(maskTex) != mat2.GetTexture(maskTex))
				return false;
		}
		else if (mat1.HasProperty(maskTex) || mat2.HasProperty(maskTex)) {
			return false;
		}

		return result;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
        //Set the offset of the textures over time so that they give the illusion of movement.
        if (!Application.isPlaying) { 
            // One offset is shared by all four lines and advances once per frame; normalize divides
            // the speed by 10.
            lineOffset.x += Time.deltaTime * lineSpeed.x / normalize;
            lineOffset.y += Time.deltaTime * lineSpeed.y / normalize;
            for (int l = 0; l < 4; l++) {
                Material lineMat = lm.transform.GetChild(l).GetComponent<MeshRenderer>().sharedMaterial;
                lineMat.SetTextureOffset(lineMaterialTextureType.ToString(), lineOffset);
            }
            Material shared_bmMat = bm.GetComponent<MeshRenderer>().sharedMaterial;
            baseOffset.x += Time.deltaTime * baseSpeed.x / normalize;
            baseOffset.y += Time.deltaTime * baseSpeed.y / normalize;
			shared_bmMat.SetTextureOffset(baseMaterialTextureType.ToString(), baseOffset);
        }
		else if (Application.isPlaying) {
			lineOffset.x += Time.deltaTime * lineSpeed.x / normalize;
			lineOffset.y += Time.deltaTime * lineSpeed.y / normalize;
			for (int l = 0; l < 4; l++) {
				Renderer lineMat = lm.transform.GetChild(l).GetComponent<MeshRenderer>();
				// In play mode Renderer.material makes a per-instance copy so the shared material
				// asset is left alone.
				lineMat.material.SetTextureOffset(lineMaterialTextureType.ToString(), lineOffset);
			}
			Renderer bmMat = bm.GetComponent<MeshRenderer>();
			baseOffset.x += Time.deltaTime * baseSpeed.x / normalize;
			baseOffset.y += Time.deltaTime * baseSpeed.y / normalize;
			bmMat.material.SetTextureOffset(baseMaterialTextureType.ToString(), baseOffset);
		}
        //If in editor, update the mesh data for the border, color/textures for the base material, and ensure that there isn't a mesh associated with the base parents mesh
        if (!Application.isPlaying && Application.isEditor)
        {
            // Reapplied each edit frame so moving or scaling the parent keeps the children
            // aligned.
            setTransforms();
            //Makes sure there are 4 border lines before attempting to update
            if (lm.transform.childCount == 4 && cm.transform.childCount == 4)
            {
				if (cornerPrefab != _cornerPrefab) {
					for (int i = 0; i < cm.transform.childCount; i++) {
						for (int j = 0; j < cm.transform.GetChild(i).childCount; j++) {
							if (Application.isPlaying) {
								Destroy(cm.transform.GetChild(i).GetChild(j).gameObject, 1f);
							}
							else {
								// DestroyImmediate is required in edit mode, where Destroy is not
								// allowed.
								DestroyImmediate(cm.transform.GetChild(i).GetChild(j).gameObject);
							}
						}
                        //Add corner objects
                        if (cornerPrefab != null)
                        {
							Vector3 [] borders = getBoundingPoints();
							// Changing the prefab also resets cornerSizeAdjustment to 1 and
							// thereby sets off the rebuild below.
							cornerSizeAdjustment = 1;
							GameObject cornerObject = Instantiate(cornerPrefab, base.transform.position + borders[i], base.transform.rotation);
							cornerObject.transform.parent = cm.transform.GetChild(i);
                        }
                    }
                }
                //Checks along all axis for changes in value
                if (_scale != bm.transform.localScale || _lineThickness != lineThickness || _cornerSizeAdjustment != cornerSizeAdjustment || _cornerPrefab != cornerPrefab)
                {
                    _lineThickness = lineThickness;
					_scale = new Vector3 (bm.transform.localScale.x, bm.transform.localScale.y, bm.transform.localScale.z);
					_cornerSizeAdjustment = cornerSizeAdjustment;
                    _cornerPrefab = cornerPrefab;
					Vector3[] borders = getBoundingPoints();

					for (int l = 0; l < 4; l++) {

						//Update the line mesh.
						Transform lineObj = lm.transform.GetChild(l);
						Transform cor = cm.transform.GetChild(l);

						MeshFilter nlmf = lineObj.gameObject.GetComponent<MeshFilter>();
						//Update border mesh
						cor.localScale = new Vector3(1, 1, 1) * cornerSizeAdjustment;
						cor.position = base.transform.position + borders[l];
						// Cancels the parent rotation, because the line mesh is built from points
						// already in the zone's rotated frame.
						lineObj.localRotation = Quaternion.Inverse(base.transform.rotation);
						//For 2D this is a quad mesh.
						nlmf.sharedMesh = generateLineMesh(l, borders, cor);
						updateLineMatScale(l, lineObj);
						updateBaseMeshMatScale();
					}
					adjustParticleSystem ();
                }
				//Updates the line material
				else if (!compareMaterials(_lineMaterial, lineMaterial)) {
					_lineMaterial = new Material(lineMaterial);
					//Updates all line materials.
					for (int l = 0; l < lm.transform.childCount; l++) {
						Transform lineObj = lm.transform.GetChild(l);
						//Update a clone of the border materials
						cloneLineMat(lineObj);
						updateLineMatScale(l, lineObj);
					}
				}
				//Update the gravity adjustments
				else if (_gravity != gravity) {
					Debug.Log ("_gravity");
					_gravity = gravity;
					//Update base mesh texture coord mapping
					rotateBaseMeshUVs();
					//Checks if the mesh has been assigned to the base object at all. This occurs only the first time a new object is made. If it does not exist, update the material's material by initializing a new material with the custom mesh material
					vertexCount = bm.GetComponent<MeshFilter>().sharedMesh.vertexCount;
					adjustParticleSystem();
				}
				else if (!compareMaterials(_bmMeshMat, bmMeshMat)) {
					_bmMeshMat = new Material(bmMeshMat);
					cloneBaseMeshMat();
					updateBaseMeshMatScale();
				}
				//Update particle system
				else if (_particleRate != particleRate || _particleSpawnDepth != particleSpawnDepth || _particleBorderAdjustment != particleBorderAdjustment) {
					adjustParticleSystem();
				}
				//Update scale of base mesh
				else if (_baseMaterialScaleFactor != baseMaterialScaleFactor) {
					updateBaseMeshMatScale();
				}
				//Update scale of line 
				else if (_lineMaterialScaleFactor != lineMaterialScaleFactor) {
					//Updates all line materials.
					for (int l = 0; l < lm.transform.childCount; l++) {
						Transform lineObj = lm.transform.GetChild(l);
						updateLineMatScale(l, lineObj);
					}
				}
            }
		}
	}
}
