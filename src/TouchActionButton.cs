using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on-screen action button for touch devices: its Button's click sets clicked, which stays
/// true until the end of that frame, so a script reads it in Update as it reads GetButtonDown.
/// </summary>
public class TouchActionButton : MonoBehaviour
{
	[HideInInspector]
	public bool clicked;

	void Awake()
	{
		GetComponent<Button> ().onClick.AddListener (() => clicked = true);
	}

	void LateUpdate()
	{
		clicked = false;
	}
}
