/*
 * Static registry for the 2D lighting: it owns the shared lightmap, a shadow map with a second
 * texture of the same size, and one lighting camera for each camera carrying
 * Lighting2DApplyLightingToCamera. Initialize builds those cameras and textures lazily, and
 * CreateLight calls it first, so the first light in a scene sets them up. CreateLight turns a game
 * object into a light by setting its layer and material, and for shadow casters adds a shadow
 * camera that writes into one channel of the shared shadow map. ReInitialize throws away the
 * lighting cameras and builds them again.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lighting2D
{
	public static int shadowmapSize = 256;

	private static RenderTexture sharedShadowMap;
	private static RenderTexture lightmap;
	private static RenderTexture rt1;

	private static Vector2 _lightmapSize = new Vector2(512, 256);
	/// <summary>
	/// Changing the size releases the old lightmap and makes a new one at once, e.g. setting (1024,
	/// 512) over the default (512, 256) replaces the texture; setting the same value does nothing.
	/// </summary>
	public static Vector2 lightmapSize
	{
		get
		{
			return _lightmapSize;
		}
		set
		{
			if (_lightmapSize != value)
			{
				_lightmapSize = value;
				if (lightmap != null) lightmap.Release();
				lightmap = null;
				lightmap = new RenderTexture((int)lightmapSize.x, (int)lightmapSize.y, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Linear);
			}
		}
	}

	private static int lightShadowCount = 0;
	private static List<GameObject> lightingCamera = new List<GameObject>();

	public static int numberOfScreens = 1;

	public static bool allowEffectLights = true;

	public static void Initialize(bool castShadows = false)
	{
		// Rebuilds when none is held (a scene without lit cameras looks again), when the screen count
		// changes or when the first camera has been destroyed, e.g. after a scene load.
		if (lightingCamera.Count == 0 || lightingCamera.Count != numberOfScreens || (lightingCamera.Count > 0 && lightingCamera[0] == null))
		{
			lightingCamera.Clear();

			Lighting2DApplyLightingToCamera[] gos = (Lighting2DApplyLightingToCamera[])GameObject.FindObjectsOfType(typeof(Lighting2DApplyLightingToCamera));
			List<Camera> cams = new List<Camera>();
			foreach (Lighting2DApplyLightingToCamera go in gos) cams.Add(go.GetComponent<Camera>());

			if (lightmap == null)
			{
				lightmap = new RenderTexture((int)lightmapSize.x, (int)lightmapSize.y, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Linear);
			}

			// Each found camera gets its own instance of the lighting camera prefab, linked back
			// through effectCamera.
			for (int i = 0; i < cams.Count; ++i)
			{
				GameObject cam = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/internal/Lighting2DLightingCamera"), Vector3.zero, Quaternion.identity);
				cam.GetComponent<Lighting2DLightingCamera>().effectCamera = cams[i];

				lightingCamera.Add(cam);
			}

			// numberOfScreens ends up as the number of cameras found, so the next call does not
			// rebuild while that count holds, unless it is none.
			numberOfScreens = cams.Count;
		}

		// Creates a Shadowmap-texture for the lights
		if (castShadows && sharedShadowMap == null)
		{
			// Both textures take shadowmapSize as it is on the first shadow-casting call; later
			// changes to shadowmapSize do not resize them.
			sharedShadowMap = new RenderTexture(shadowmapSize, shadowmapSize, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Linear);
			rt1 = new RenderTexture(shadowmapSize, shadowmapSize, 0, RenderTextureFormat.Default, RenderTextureReadWrite.Linear);
		}
	}

	/// <summary>
	/// Destroys the lighting cameras, releasing any target texture they render to, then clears the
	/// list so that Initialize rebuilds them; the lightmap and shadow map are kept.
	/// </summary>
	public static void ReInitialize()
	{
		foreach (GameObject go in lightingCamera)
		{
			if (go == null) continue;
			Camera cam = go.GetComponent<Camera>();
			if (cam.targetTexture != null) cam.targetTexture.Release();
			GameObject.Destroy(go);
		}

		lightingCamera.Clear();

		Initialize();
	}

	public static GameObject CreateLight(GameObject inObject, float inRange, Color inColor, Texture inLightTex, bool castShadows)
	{
		Initialize(castShadows);

		GameObject obj = inObject;
		// The layer is set before the shadow limit check, so it holds even when null is returned.
		obj.layer = LayerMask.NameToLayer("Lighting2D");
		if (castShadows)
		{
			// We actually have a max number of lights per scene that can cast shadows
			// Once the shadow cameras are gone with their scene, all four channels are free again.
			if (GameObject.FindObjectOfType(typeof(Lighting2DShadowCamera)) == null) lightShadowCount = 0;
			if (lightShadowCount >= 4)
			{
				return null;
			}

			// The count is raised before use, making lightNumber and the channel 1-based: the
			// first shadow light gets CHANNEL_R, the second CHANNEL_G, the third CHANNEL_B, the
			// fourth CHANNEL_A.
			lightShadowCount++;

			GameObject shadowGO = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/internal/Lighting2DShadowCamera"), inObject.transform.position, inObject.transform.rotation);				
			Lighting2DShadowCamera shadowCam = shadowGO.GetComponent<Lighting2DShadowCamera>();
			
			shadowCam.shadowPlane = obj;
			shadowCam.shadowmap   = sharedShadowMap;
			shadowCam.shadowmapSize = shadowmapSize;
			shadowCam.lightNumber = lightShadowCount;
			
			// Parented to the light so the shadow camera follows it, and sized to the light's
			// range.
			shadowCam.transform.parent = inObject.transform;
			shadowCam.SetSize(inRange);

			obj.GetComponent<Renderer>().material.shader = Shader.Find("Hidden/Lighting2D/Light with Shadow");
			// Each branch replaces all keywords on the material with a single channel keyword.
			if (lightShadowCount == 1)
			{
				List<string> keywords = new List<string>();
				keywords.Add("CHANNEL_R");
				obj.GetComponent<Renderer>().material.shaderKeywords = keywords.ToArray();
			}
			if (lightShadowCount == 2)
			{
				List<string> keywords = new List<string>();
				keywords.Add("CHANNEL_G");
				obj.GetComponent<Renderer>().material.shaderKeywords = keywords.ToArray();
			}
			if (lightShadowCount == 3)
			{
				List<string> keywords = new List<string>();
				keywords.Add("CHANNEL_B");
				obj.GetComponent<Renderer>().material.shaderKeywords = keywords.ToArray();
			}
			if (lightShadowCount == 4)
			{
				List<string> keywords = new List<string>();
				keywords.Add("CHANNEL_A");
				obj.GetComponent<Renderer>().material.shaderKeywords = keywords.ToArray();
			}

			obj.GetComponent<Renderer>().material.SetTexture("_ShadowTex", sharedShadowMap);
		}
		else
		{
			obj.GetComponent<Renderer>().material.shader = Shader.Find("Lighting2D/Light");
		}

		obj.GetComponent<Renderer>().material.SetTexture("_MainTex", inLightTex);
		obj.GetComponent<Renderer>().material.SetColor("_Color", inColor);

		return obj;
	}

	public static RenderTexture GetLightmap()
	{
		return lightmap;
	}

	public static RenderTexture GetRT1()
	{
		return rt1;
	}

	/// <summary>
	/// Number of shadow-casting lights registered since the count was last reset to zero, at most
	/// four.
	/// </summary>
	public static int GetLightShadowCount()
	{
		return lightShadowCount;
	}
}
