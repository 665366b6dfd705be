/*
 * Post-processes a camera's image using a downsampled render texture that is shared through static
 * fields. Awake builds that texture and the materials, and sets the culling mask. Start then loads
 * the combine material's keywords and lightmap. Each frame, OnRenderImage takes one of three
 * paths. With lighting on and a factor above 1, it upsamples the shared texture into the source
 * and combines it. With only a factor above 1, it upsamples straight to the screen. Otherwise it
 * does a plain blit.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenUpsampler : MonoBehaviour
{
	public bool lightingEnabled = true;
	public Color color = new Color(1f,1f,1f,1f);
	public Color ambientColor = new Color(0f,0f,0f,0f);


	public static RenderTexture downSampledImage;
	public static int upsampleFactor = 1;
	private Material mtlUpsample;
	private Material mtlCombine;
	private Material mtlBlit;
	
	public bool useAlphaMask;
	public bool useBlackWhiteFade;
	public float blackWhiteFader;

	private Camera effectCamera;
	private List<string> _shaderKeywords = new List<string>();

	void Awake ()
	{
		// Size is the screen divided by upsampleFactor with integer division, so 1921 / 2 gives
		// 961. The texture is created once here, so later changes to upsampleFactor do not resize
		// it.
		// The texture made by an earlier Awake (a reloaded scene) is replaced, so it is freed.
		if (downSampledImage != null) Destroy(downSampledImage);
		downSampledImage = new RenderTexture (Screen.width / upsampleFactor, Screen.height / upsampleFactor, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
		downSampledImage.filterMode = FilterMode.Point;
		mtlUpsample = new Material (Shader.Find ("Hidden/Upsampler/hq2x"));
		
		effectCamera = GetComponent<Camera> ();

		mtlCombine = new Material(Shader.Find("Hidden/Lighting2D/Combine with Scene"));

		// The flags are read only here and applied in Start, so changing them later has no effect.
		if(useAlphaMask)
			_shaderKeywords.Add("MASK_ON");

		if(useBlackWhiteFade)
			_shaderKeywords.Add("BWFADE_ON");
		
		// The camera draws every layer except the two lighting layers.
		effectCamera.cullingMask = ~(1 << LayerMask.NameToLayer("Lighting2D") | 1 << LayerMask.NameToLayer("Lighting2DShadowCast"));
		
		mtlBlit = new Material (Shader.Find ("Hidden/Upsampler/Blit"));
	}

	void Start(){
		mtlCombine.SetVector("_RTSize", new Vector4(0,0,0,0));
		mtlCombine.shaderKeywords = _shaderKeywords.ToArray();
		mtlCombine.SetTexture("_MainTex2", Lighting2D.GetLightmap());
	}

	void OnDestroy()
	{
		Destroy(mtlUpsample);
		Destroy(mtlCombine);
		Destroy(mtlBlit);
	}

	void Update () 
	{
	}
	
	void OnRenderImage (RenderTexture src, RenderTexture dest)
	{
		if(lightingEnabled && upsampleFactor > 1)
		{
			// Offset of half a texel in the small texture: a width of 960 gives 0.5/960, about
			// 0.00052.
			mtlUpsample.SetVector("_XY", new Vector4(0.5f * (1f / downSampledImage.width), 0.5f * (1f / downSampledImage.height)));
			// The upsampled image overwrites the source, which the combine pass then reads.
			Graphics.Blit(downSampledImage, src, mtlUpsample);
			
			mtlCombine.SetColor("_Color", color);
			mtlCombine.SetColor("_ColorAmbient", ambientColor);
			mtlCombine.SetFloat("_BwFader", blackWhiteFader);
			// Passes the camera's normalized viewport rect, so a half-width camera sends 0.5 as
			// the third component.
			mtlCombine.SetVector("_LightmapOffset", new Vector4(effectCamera.rect.x, effectCamera.rect.y, effectCamera.rect.width, effectCamera.rect.height));
			
			Graphics.Blit(src, dest, mtlCombine);

		}else if(upsampleFactor > 1)
		{
			mtlUpsample.SetVector("_XY", new Vector4(0.5f * (1f / downSampledImage.width), 0.5f * (1f / downSampledImage.height)));
			Graphics.Blit (downSampledImage, dest, mtlUpsample);
		}else
		{
			Graphics.Blit (src, dest, mtlBlit);
		}
	}
}
