using UnityEngine;

/// <summary>
/// An object the CameraController keeps in view while it is tracked.
/// </summary>
public interface ICameraTrackable
{
	bool IsCameraTracked();
	void SetCameraTracked(bool value);
	Rect GetCameraArea(Vector2 cameraMainTargetPosition);
}
