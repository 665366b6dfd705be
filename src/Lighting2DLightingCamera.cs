using UnityEngine;

/// <summary>
/// The camera Lighting2D makes for each lit camera: it follows that camera and renders the
/// Lighting2D layer (the lights) into the shared lightmap.
/// </summary>
public class Lighting2DLightingCamera : MonoBehaviour
{
	public Camera effectCamera;

	private Camera lightingCamera;

	void Awake()
	{
		lightingCamera = GetComponent<Camera>();
		lightingCamera.cullingMask = 1 << LayerMask.NameToLayer("Lighting2D");
	}

	void LateUpdate()
	{
		if (effectCamera == null) return;

		transform.position = effectCamera.transform.position;
		transform.rotation = effectCamera.transform.rotation;
		lightingCamera.orthographic = effectCamera.orthographic;
		lightingCamera.orthographicSize = effectCamera.orthographicSize;
		lightingCamera.fieldOfView = effectCamera.fieldOfView;
		lightingCamera.rect = effectCamera.rect;
		// Read every frame, so a lightmap made anew by a lightmapSize change is rendered into.
		lightingCamera.targetTexture = Lighting2D.GetLightmap();
	}
}
