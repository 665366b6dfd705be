using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Image effect that blends the lightmap into this camera's picture.
/// </summary>
public class Lighting2DApplyLightingToCamera : MonoBehaviour 
{ 
	private static List<Lighting2DApplyLightingToCamera> _instances = new List<Lighting2DApplyLightingToCamera>();
	public static List<Lighting2DApplyLightingToCamera> GetInstances()
	{
		return _instances;
	}

	public Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	public Color ambientColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	public bool useAlphaMask = false;

	public bool useBlackWhiteFade = false;
	public float blackWhiteFader = 0;

	public bool useDepression;
	public Texture depressionNoise;

	private Camera effectCamera;
	private Material mtlCombine;
	private List<string> _shaderKeywords = new List<string>();

	void Awake()
	{
		_instances.Add(this);

		// Always cleared at Awake, so the BWFADE_ON keyword is never added here.
		useBlackWhiteFade = false;
		effectCamera = GetComponent<Camera>();
		mtlCombine = new Material(Shader.Find("Hidden/Lighting2D/Combine with Scene"));

		if (useAlphaMask) _shaderKeywords.Add("MASK_ON");
		if (useBlackWhiteFade) _shaderKeywords.Add("BWFADE_ON");
		if (useDepression) _shaderKeywords.Add("DEPRESSION_ON");

		// Hides the light and shadow-caster layers from the scene camera; they are drawn only
		// through the lightmap.
		effectCamera.cullingMask = ~(1 << LayerMask.NameToLayer("Lighting2D") | 1 << LayerMask.NameToLayer("Lighting2DShadowCast"));
	}

	void Start()
	{
		// No light used so no need for the shading-script.
		// Reason for this is that otherwise there will be a lag-spike
		// when otherwise it would be autodisabled because it
		// reacts too late the first time when spawning in
		// a shadow-script
		if (Lighting2D.GetLightmap() == null)
		{
			Destroy(this);
			return;
		}

		mtlCombine.SetVector("_RTSize", new Vector4(0, 0, 0, 0));

		mtlCombine.shaderKeywords = _shaderKeywords.ToArray();
		mtlCombine.SetTexture("_MainTex2", Lighting2D.GetLightmap());
		mtlCombine.SetTexture("_NoiseTex", depressionNoise);
	}

	void OnDestroy()
	{
		_instances.Remove(this);
		Destroy(mtlCombine);
	}

	void OnRenderImage(RenderTexture src, RenderTexture dest) 
	{
		mtlCombine.SetColor("_Color", color);
		mtlCombine.SetColor("_ColorAmbient", ambientColor);
		mtlCombine.SetFloat("_BwFader", blackWhiteFader);


		// Fix for when using Screen rect on camera (when running multiple screens to different parts of the screen)
		if (effectCamera.rect.x > 0 && effectCamera.rect.y == 0)
		{
			mtlCombine.SetVector("_LightmapOffset", new Vector4(1.0f, effectCamera.rect.y, effectCamera.rect.width, effectCamera.rect.height));
		}
		else if (effectCamera.rect.x == 0 && effectCamera.rect.y > 0)
		{
			mtlCombine.SetVector("_LightmapOffset", new Vector4(effectCamera.rect.x, 1.0f, effectCamera.rect.width, effectCamera.rect.height));
		}
		else if (effectCamera.rect.x > 0 && effectCamera.rect.y > 0)
		{
			mtlCombine.SetVector("_LightmapOffset", new Vector4(1.0f, 1.0f, effectCamera.rect.width, effectCamera.rect.height));
		}
		else
		{
			mtlCombine.SetVector("_LightmapOffset", new Vector4(effectCamera.rect.x, effectCamera.rect.y, effectCamera.rect.width, effectCamera.rect.height));
		}

		Graphics.Blit(src, dest, mtlCombine);
	}
}
