using System.IO;
using UnityEngine;

/// <summary>
/// The gameplay camera: follows the main player and widens its view to keep every tracked
/// ICameraTrackable in it, never smaller than minViewportHeight and never past cameraBounds.
/// FocusTarget frames the player alone; the settings return with the level reset.
/// </summary>
public class CameraController : MonoBehaviour, IResettable
{
	public BoxCollider2D cameraBounds;
	public float minViewportHeight = 20f;
	public float zoomSpeed = 5f;					// View height change per second.
	public float smoothTime = 0.5f;					// Time to catch up with the target position.

	private Camera myCamera;
	private MainPlayer player;
	private bool focusTarget;
	private float viewHeight;
	private Vector2 velocity;

	private void Awake()
	{
		myCamera = GetComponent<Camera>();
	}

	private void Start()
	{
		player = FindObjectOfType<MainPlayer>();
		JumpToTarget();
	}

	private void LateUpdate()
	{
		Vector2 center;
		float height;
		GetTarget(out center, out height);

		Vector2 position = transform.position;
		position.x = Mathf.SmoothDamp(position.x, center.x, ref velocity.x, smoothTime);
		position.y = Mathf.SmoothDamp(position.y, center.y, ref velocity.y, smoothTime);
		viewHeight = Mathf.MoveTowards(viewHeight, height, zoomSpeed * Time.deltaTime);
		SetView(position, viewHeight);
	}

	public void FocusTarget()
	{
		focusTarget = true;
	}

	/// <summary>
	/// Puts the view on its target at once.
	/// </summary>
	public void JumpToTarget()
	{
		Vector2 center;
		GetTarget(out center, out viewHeight);
		velocity = Vector2.zero;
		SetView(center, viewHeight);
	}

	private void GetTarget(out Vector2 center, out float height)
	{
		Vector2 playerCenter = player.GetCenter();
		float aspect = myCamera.aspect;
		Rect area = new Rect(0f, 0f, minViewportHeight * aspect, minViewportHeight);
		area.center = playerCenter;

		if (!focusTarget)
		{
			foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
			{
				ICameraTrackable trackable = behaviour as ICameraTrackable;
				if (trackable == null || !trackable.IsCameraTracked()) continue;
				Rect r = trackable.GetCameraArea(playerCenter);
				float xMin = Mathf.Min(area.xMin, r.xMin), yMin = Mathf.Min(area.yMin, r.yMin);
				area = new Rect(xMin, yMin, Mathf.Max(area.xMax, r.xMax) - xMin, Mathf.Max(area.yMax, r.yMax) - yMin);
			}
		}

		height = Mathf.Max(area.height, area.width / aspect);
		center = area.center;

		if (cameraBounds != null)
		{
			// The view shrinks to fit the bounds, then is moved inside them.
			Bounds b = cameraBounds.bounds;
			height = Mathf.Min(height, Mathf.Min(b.size.y, b.size.x / aspect));
			float halfWidth = height * aspect * 0.5f, halfHeight = height * 0.5f;
			center.x = Mathf.Clamp(center.x, b.min.x + halfWidth, b.max.x - halfWidth);
			center.y = Mathf.Clamp(center.y, b.min.y + halfHeight, b.max.y - halfHeight);
		}
	}

	// An orthographic camera sizes its view; a perspective one backs off until the view at the
	// player's depth is that high.
	private void SetView(Vector2 center, float height)
	{
		Vector3 position = new Vector3(center.x, center.y, transform.position.z);
		if (myCamera.orthographic)
			myCamera.orthographicSize = height * 0.5f;
		else
			position.z = player.transform.position.z - height * 0.5f / Mathf.Tan(myCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
		transform.position = position;
	}

	public void SaveObjectState(BinaryWriter writer)
	{
		writer.Write(minViewportHeight);
		writer.Write(zoomSpeed);
		writer.Write(smoothTime);
		writer.Write(focusTarget);
	}

	public void RestoreObjectState(BinaryReader reader)
	{
		minViewportHeight = reader.ReadSingle();
		zoomSpeed = reader.ReadSingle();
		smoothTime = reader.ReadSingle();
		focusTarget = reader.ReadBoolean();
	}
}
