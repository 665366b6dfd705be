using UnityEngine;

/// <summary>
/// On touch devices, a touch that begins in the top right corner of the screen (a square of size
/// times the screen height) opens or closes the menu, as the Menu button does.
/// </summary>
public class UITriggerOpenMenu : MonoBehaviour
{
	public float size = 0.15f;

	private static UITriggerOpenMenu instance;

	public static void Initialize()
	{
		if (instance == null)
		{
			// Named as a touch pad so the menu keeps it running while the scene is hidden.
			GameObject go = new GameObject("TouchpadOpenMenu");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<UITriggerOpenMenu>();
		}
	}

	void Update()
	{
		float side = Screen.height * size;
		foreach (Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began && touch.position.x >= Screen.width - side && touch.position.y >= Screen.height - side)
			{
				MenuActivator.triggerOpenMenu = true;
			}
		}
	}
}
