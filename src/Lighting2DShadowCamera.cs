using UnityEngine;

/// <summary>
/// The camera Lighting2D puts on a shadow-casting light: it renders the shadow casters around the
/// light (shadowPlane) into the shared rt1 and writes them into the light's channel of the shared
/// shadowmap, lightNumber 1 to 4 being R, G, B or A.
/// </summary>
public class Lighting2DShadowCamera : MonoBehaviour
{
	private static readonly string[] channelKeywords = { "CHANNEL_R", "CHANNEL_G", "CHANNEL_B", "CHANNEL_A" };

	public GameObject shadowPlane;
	public RenderTexture shadowmap;
	public int shadowmapSize;
	public int lightNumber;

	private Camera shadowCamera;
	private Material mtlChannel;

	void Awake()
	{
		shadowCamera = GetComponent<Camera>();
		shadowCamera.cullingMask = 1 << LayerMask.NameToLayer("Lighting2DShadowCast");
	}

	void Start()
	{
		shadowCamera.targetTexture = Lighting2D.GetRT1();
		mtlChannel = new Material(Shader.Find("Hidden/Lighting2D/Shadow to Channel"));
		mtlChannel.shaderKeywords = new string[] { channelKeywords[lightNumber - 1] };
	}

	/// The camera sees the light's quad, which is lightRange wide (Light2D scales it so).
	public void SetSize(float size)
	{
		shadowCamera.orthographicSize = size * 0.5f;
	}

	void OnPostRender()
	{
		Graphics.Blit(Lighting2D.GetRT1(), shadowmap, mtlChannel);
	}
}
