using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Shatterizer : MonoBehaviour
{
	public float rotationFactor = 0.5f;
	public float rotationSpeed = 0.2f;
	/// <summary>
	/// Shared by every instance so a mesh is split into separate triangles only once, however many
	/// effects touch it.
	/// </summary>
	static HashSet<Mesh> preparedMeshes = new HashSet<Mesh>();

	public enum ShatterMode
	{
		Destroy,
		Create,
		Permanent,
		AngerSpot
	}

	List<Renderer> meshes;
	/// <summary>
	/// Maps both the original shared material and its copy to the copy, so renderers sharing a
	/// material end up on one shared copy.
	/// </summary>
	Dictionary<Material, Material> copiedMaterials;
	bool isActive = false;

	public ShatterMode mode;
	public Vector3 origin;
	public float strength, radius, alphaFalloffFactor, speed;
	public Action callback;

	public static Shatterizer New(ShatterMode shatterMode)
	{
		GameObject obj = new GameObject("ShatterEffect");
		Shatterizer s = obj.AddComponent<Shatterizer>();

		s.mode = shatterMode;
		s.origin = new Vector3();
		s.strength = 9;
		s.alphaFalloffFactor = 1;
		// Destroy grows the radius from 0 and Create shrinks it from 60, so at 20 per second
		// either run lasts about 3 seconds.
		s.speed = 60 / 3;

		if (shatterMode == ShatterMode.Create)
			s.radius = 60;
		else
			s.radius = 0;

		s.callback = null;

		s.meshes = new List<Renderer>();
		s.copiedMaterials = new Dictionary<Material, Material>();
		s.isActive = false;

		return s;
	}

	/// <summary>
	/// Adds an object from the scene to the shatterizer.
	/// </summary>
	public void AddObject(GameObject obj)
	{
		if (obj.GetComponentInChildren<MeshRenderer>() != null)
		{
			meshes.AddRange(obj.GetComponentsInChildren<MeshRenderer>());

			foreach (MeshFilter f in obj.GetComponentsInChildren<MeshFilter>())
				if (!preparedMeshes.Contains(f.mesh))
				{
					MeshFactory.SplitIntoIndividualTriangles(f.mesh);
					preparedMeshes.Add(f.mesh);
				}
		}

		// SkinnedMesh renderers need this mesh simplification process too
		if (obj.GetComponentInChildren<SkinnedMeshRenderer>() != null)
		{
			meshes.AddRange(obj.GetComponentsInChildren<SkinnedMeshRenderer>());

			foreach (MeshFilter f in obj.GetComponentsInChildren<MeshFilter>())
				if (!preparedMeshes.Contains(f.mesh))
				{
					MeshFactory.SplitIntoIndividualTrianglesSkinnedMesh (f.mesh);
					preparedMeshes.Add (f.mesh);

					// Reassigns the split mesh to the skinned renderer so it draws the
					// triangulated geometry.
					f.gameObject.GetComponent<SkinnedMeshRenderer> ().sharedMesh = f.mesh;
				}
		}
	}

	/// <summary>
	/// Adds some objects from the scene to the shatterizer.
	/// </summary>
	public void AddObjects(IEnumerable<GameObject> objects)
	{
		foreach (GameObject obj in objects)
			AddObject(obj);
	}

	/// <summary>
	/// Removes all null references from the mesh list. This automatically happens! You don't e.g. need to trigger it when explosion effect finishes.
	/// </summary>
	public void RemoveNull()
	{
		this.meshes.RemoveAll(x => x == null);
	}

	/// <summary>
	/// Runs the effect that should be visible throughout the lifetime of the component;
	/// should be started after some objects are added.
	/// </summary>
	public void Run()
	{
		// With no level manager the scene is treated as a menu, and every renderer gets its own
		// material instance instead of a shared copy.
		bool isMenu = LevelManager.Instance() == null;

		if (isMenu)
			foreach (Renderer r in meshes)
				r.material = r.material;
		else
		{
			foreach (Renderer r in meshes)
			{
				Material m;
				copiedMaterials.TryGetValue(r.sharedMaterial, out m);

				if (m != null)
					r.sharedMaterial = m;
				else
				{
					Material prev = r.sharedMaterial;

					// Reading material makes an instance, so shader changes below do not reach the
					// source material asset.
					r.material = r.material;
					copiedMaterials[prev] = r.sharedMaterial;
					// Registers the copy as its own key, so a renderer that already holds the copy
					// reuses it instead of copying it again.
					copiedMaterials[r.sharedMaterial] = r.sharedMaterial;
				}
			}
		}

		this.UpdateShatterParameters();

		this.isActive = true;
	}

	/// <summary>
	/// Run the effect.
	/// </summary>
	public void Update()
	{
		if (!isActive)
			return;

		// Renderers destroyed during the effect are pruned each frame before their materials are
		// touched.
		this.RemoveNull();

		if (this.mode == ShatterMode.Create || this.mode == ShatterMode.Destroy)
		{
			// Updates size and distortion magnitude
			float delta = UnityEngine.Time.deltaTime * speed * (mode == ShatterMode.Destroy ? 1 : -1);

			// Keeps the radius in the 0 to 60 range that the finish test below compares against.
			radius = Mathf.Clamp(radius + delta, 0, 60);

			foreach (Renderer r in this.meshes)
				r.sharedMaterial.SetFloat("_ShatterFalloffSize", radius);
		}
		else if (this.mode == ShatterMode.AngerSpot)
		{
			foreach (Renderer r in this.meshes)
			{
				r.sharedMaterial.SetFloat("_ShatterFalloffSize", 0);
				// Moves the shatter centre far off so the shader distortion has no visible origin.
				r.sharedMaterial.SetVector("_ShatterPosition", new Vector3(-1000, -1000, 0));
			}
		}

		// Enough?
		if ((this.mode == ShatterMode.Destroy && radius > 59.99f) || (this.mode == ShatterMode.Create && radius < Mathf.Epsilon))
			this.Finish();
	}

	/// <summary>
	/// Finish the effect. Call this from outside only if you want to get rid of the entire animation *immediately,*
	/// for example on destruction.
	/// </summary>
	public void Finish()
	{
		if (!isActive)
			return;

		this.RemoveNull();

		foreach (Renderer r in this.meshes)
			r.sharedMaterial.DisableKeyword ("SHATTER_ON");

		// Cleared before the callback, so a Finish reached again from it returns early.
		this.isActive = false;

		if (this.callback != null)
			this.callback();

		UnityEngine.Object.DestroyObject(this.gameObject);
	}

	public void UpdateShatterParameters()
	{
		foreach (Renderer r in this.meshes)
		{
			if (r == null)
				continue;

			Material m = r.sharedMaterial;

			m.EnableKeyword("SHATTER_ON");
			m.SetVector("_ShatterPosition", this.origin);
			m.SetFloat("_ShatterStrength", this.strength);
			m.SetFloat("_ShatterAlphaFalloffFactor", this.alphaFalloffFactor);
			m.SetFloat("_ShatterFalloffSize", this.radius);
			m.SetColor("_Color", m.color);
		}
	}

	public void UpdateLocally(CircleCollider2D circle, Vector3 origin, float strength, float radius)
	{
		foreach (Renderer r in this.meshes)
		{
			if (Utilities.DoIntersect(circle, r.bounds))
			{
				Material m = r.sharedMaterial;

				Vector3 thisDistance = origin - r.bounds.center;
				Vector3 otherDistance = (Vector3)m.GetVector("_ShatterPosition") - r.bounds.center;

				// A renderer hit by several circles keeps the origin closest to its bounds centre.
				if (thisDistance.sqrMagnitude < otherDistance.sqrMagnitude)
				{
					m.SetVector("_ShatterPosition", origin);
					m.SetFloat("_ShatterStrength", strength);
					m.SetFloat("_ShatterFalloffSize", radius);
					m.SetColor("_Color", m.color);
				}
			}
		}
	}

	/// <summary>
	/// Finishes all the objects which are currently in flight.
	/// </summary>
	public static void FinishAll()
	{
		foreach (Shatterizer s in GameObject.FindObjectsOfType<Shatterizer>())
			s.Finish();
	}

	void OnDestroy()
	{
		// Clears the shared cache when this is the last live effect, so the next effect prepares
		// meshes again.
		if ((preparedMeshes != null) && (GameObject.FindObjectsOfType<Shatterizer>().Length <= 1))
			preparedMeshes.Clear();
	}
} 
