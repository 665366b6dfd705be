using UnityEngine;

public class FPSCount : MonoBehaviour 
{
	public float updateRate = 2f;		// The maximum FPS Count update rate per second (Default is 2).

    private int frameCount = 0;         // Total number of active frames.
	private float deltaTime = 0f;		// Time passed for active frames (after the last update).
	private int currentFps = 0;			// The current FPS count.

	private GameObject fpsObject;		// The generated FPS text object (if enabled).
	private GUIText fpsText;			// The text showing the FPS.
	private bool isCounting;			// Toggle indicating if we are currently counting the FPS.

	private void Awake ()
	{
		fpsObject = new GameObject("FPS Counter");
		fpsObject.transform.position = new Vector3(0, 1, 0);
		fpsObject.transform.rotation = Quaternion.identity;
		fpsObject.transform.localScale = Vector3.one;
		fpsText = fpsObject.AddComponent<GUIText>();
		fpsText.pixelOffset = new Vector2(10f, -10f);
		fpsObject.SetActive(false);
		isCounting = false;
	}
	private void Update () 
	{
		// Enable/disable FPS counting.
		if (Input.GetKeyDown(KeyCode.F))
		{
			isCounting = !isCounting;
			fpsObject.SetActive(isCounting);

			// Setup counting.
			if (isCounting)
			{
				frameCount = 0;
				deltaTime = 0f;
				// Seeds the display from the current frame so a number shows before the first full
				// sample period.
				currentFps = Mathf.RoundToInt( 1f / Time.deltaTime );
				fpsText.text = currentFps + " fps";
			}
		}
		if (isCounting)
		{
			deltaTime += Time.deltaTime;
			++frameCount;

			// With an update rate of 2 the average is taken over at least 0.5 s; for example 31
			// frames in 0.5 s gives 62 fps.
			if (deltaTime >= 1f / updateRate)
			{
				int fpsCount = Mathf.RoundToInt(frameCount / deltaTime);
				// The text is rewritten only when the rounded value changes, to avoid rebuilding
				// the string every sample.
				if (fpsCount != currentFps)
				{
					fpsText.text = fpsCount + " fps";
					currentFps = fpsCount;
				}
				frameCount = 0;
				deltaTime = 0f;
			}
		}
	}
}
