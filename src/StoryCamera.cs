/*
 * Keeps the main camera on the player, optionally pinning x or y to cameraStartPos, and keeps the
 * view inside a BoxCollider2D when one is set. Awake snaps the camera into place, and Update eases
 * or snaps depending on setPositionHard.
 */
using UnityEngine;

public class StoryCamera : MonoBehaviour {
	public Camera playerCamera;
	public StoryPlayer player;

	public BoxCollider2D cameraBounds;
	public bool cameraFixX;
	public bool cameraFixY;
	public Vector2 cameraOffset;
	public bool setPositionHard;
	Vector3 cameraPositionTarget;

	public Vector2 cameraStartPos = new Vector2(0, 0);

	public float distance = 82.0f;

	void Awake()
	{
		if (playerCamera == null) {
			playerCamera = Camera.main;
		}

		if (player == null) {
			player = FindObjectOfType<StoryPlayer>();
		}
		
		if(cameraBounds != null)
		{
			SetCamera(true, true);
		}
		else
		{
			SetCamera(false, true);
		}
	}
	
	void Update () {
		if(cameraBounds != null)
		{
			SetCamera(true, setPositionHard);
		}
		else
		{
			SetCamera(false, setPositionHard);
		}
	}

	public void SetCameraPosition()
	{
		SetCamera (true, true);
	}
	
	void SetCamera(bool inUseLevelBounds, bool setHard = false)
	{
		// With both axes fixed, none of the branches below matches, so the camera stays at
		// cameraStartPos. The offsets are subtracted from the player position.
		Vector3 cameraPosition = new Vector3(cameraStartPos.x, cameraStartPos.y, player.transform.position.z - distance);
		
		if(cameraFixX && !cameraFixY)
		{
			cameraPosition = new Vector3(cameraStartPos.x, player.transform.position.y - cameraOffset.y, player.transform.position.z - distance);
		}
		if(!cameraFixX && cameraFixY)
		{
			cameraPosition = new Vector3(player.transform.position.x - cameraOffset.x, cameraStartPos.y, player.transform.position.z - distance);
		}
		if(!cameraFixX && !cameraFixY)
		{
			cameraPosition = new Vector3(player.transform.position.x - cameraOffset.x, player.transform.position.y - cameraOffset.y, player.transform.position.z - distance);
		}
		
		Vector3 orignalCameraPosition = playerCamera.transform.position;

		// The camera first moves to the unclamped spot so ScreenToWorldPoint measures the view
		// from there. Without bounds it stays at that spot, even when setHard is false.
		playerCamera.transform.position = cameraPosition;
		
		if(inUseLevelBounds)
		{
			// The viewport corners are projected at depth distance, the camera's offset from the
			// player plane. The rect origin is divided by upsampleFactor before scaling by the
			// screen size.
			Vector3 cameraScreenPositionMin = playerCamera.ScreenToWorldPoint(new Vector3(playerCamera.rect.x / ScreenUpsampler.upsampleFactor * Screen.width, playerCamera.rect.y / ScreenUpsampler.upsampleFactor * Screen.height, distance));
			Vector3 cameraScreenPositionMax = playerCamera.ScreenToWorldPoint(new Vector3(playerCamera.rect.x / ScreenUpsampler.upsampleFactor * Screen.width + playerCamera.pixelWidth, playerCamera.rect.y / ScreenUpsampler.upsampleFactor * Screen.height + playerCamera.pixelHeight, distance));
			
			Vector3 correctionMin = new Vector3(0f, 0f, 0f);
			
			// Each edge outside the bounds gives a shift back inside: a left edge at -12 with
			// bounds starting at -10 gives +2 on x. When the view is larger than the bounds, both
			// corrections apply and add together.
			if(cameraScreenPositionMin.x < cameraBounds.bounds.center.x - cameraBounds.bounds.extents.x)
			{
				correctionMin = new Vector3((cameraBounds.bounds.center.x - cameraBounds.bounds.extents.x) - cameraScreenPositionMin.x, correctionMin.y, correctionMin.z);
			}
			if(cameraScreenPositionMin.y < cameraBounds.bounds.center.y - cameraBounds.bounds.extents.y)
			{
				correctionMin = new Vector3(correctionMin.x, (cameraBounds.bounds.center.y - cameraBounds.bounds.extents.y) - cameraScreenPositionMin.y, correctionMin.z);
			}
			
			Vector3 correctionMax = new Vector3(0f, 0f, 0f);
			
			if(cameraScreenPositionMax.x > cameraBounds.bounds.center.x + cameraBounds.bounds.extents.x)
			{
				correctionMax = new Vector3((cameraBounds.bounds.center.x + cameraBounds.bounds.extents.x) - cameraScreenPositionMax.x, correctionMax.y, correctionMax.z);
			}
			if(cameraScreenPositionMax.y > cameraBounds.bounds.center.y + cameraBounds.bounds.extents.y)
			{
				correctionMax = new Vector3(correctionMax.x, (cameraBounds.bounds.center.y + cameraBounds.bounds.extents.y) - cameraScreenPositionMax.y, correctionMax.z);
			}
			
			cameraPositionTarget = playerCamera.transform.position;
			cameraPositionTarget += correctionMin;
			cameraPositionTarget += correctionMax;

			if(setHard)
			{
				playerCamera.transform.position = cameraPositionTarget;
			}
			else
			{
				// Easing starts from the position before this call and moves at most 0.5 units per
				// frame.
				playerCamera.transform.position = Vector3.MoveTowards(orignalCameraPosition, cameraPositionTarget, 0.5f);
			}
		}
	}
}
