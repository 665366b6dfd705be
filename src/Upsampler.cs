/*
 * Changes the camera's viewport rect around culling. It also upscales each frame's image into a
 * screen-sized temporary texture, which OnGUI draws.
 */
using UnityEngine;

public class Upsampler : MonoBehaviour
{
	private Camera downSampleCamera;
	private Rect orgCameraRect;
	private int upsampleFactor = 2;

	private RenderTexture rtFull;
	private Material mtlUpscale;
	private Material mtlBlit;

	void Start ()
	{
		downSampleCamera = GetComponent<Camera>();
		orgCameraRect = new Rect(downSampleCamera.rect);

		mtlUpscale = new Material (Shader.Find("Hidden/Upsampler/hq2x"));
		mtlBlit = new Material (Shader.Find("Hidden/Upsampler/Blit"));
	}

	void Update () 
	{
	}

	void UpdateLate()
	{
		
	}

	void OnPreCull()
	{
		// Shrinks the rect by the factor before culling, so (0,0,1,1) becomes (0,0,0.5,0.5).
		Camera.current.rect = new Rect(orgCameraRect.x/upsampleFactor , orgCameraRect.y/upsampleFactor, orgCameraRect.width/upsampleFactor, orgCameraRect.height/upsampleFactor);
	}

	void OnPreRender()
	{
		// Restores the original rect before drawing.
		Camera.current.rect = new Rect(orgCameraRect.x , orgCameraRect.y, orgCameraRect.width, orgCameraRect.height);
	}

	void OnRenderImage (RenderTexture src, RenderTexture dest)
	{
		// The last frame's texture is given back only now, since OnGUI draws it after this pass.
		if (rtFull != null) RenderTexture.ReleaseTemporary (rtFull);
		rtFull = RenderTexture.GetTemporary(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);

		mtlUpscale.SetVector("_XY", new Vector4(0.5f * (1f / src.width), 0.5f * (1f / src.height)));
		// The upscaled copy goes only to rtFull, while the screen gets the unscaled source below.
		Graphics.Blit(src, rtFull, mtlUpscale);

		Graphics.Blit (src, dest, mtlBlit);
	}

	void OnDestroy()
	{
		if (rtFull != null) RenderTexture.ReleaseTemporary (rtFull);
	}



	void OnGUI()
	{
		// Places the texture at the original rect's origin in pixels, at the texture's full screen
		// size.
		GUI.DrawTexture(new Rect(orgCameraRect.x * Screen.width,orgCameraRect.y* Screen.height, rtFull.width ,rtFull.height), rtFull);
	}
}
