using UnityEngine;

/// <summary>
/// A page of the menu overlay shown over its main page. While one is shown, activeState counts it,
/// the Menu button does not toggle the overlay and the overlay does not close (inactive is false).
/// </summary>
public class UIMenu : MonoBehaviour
{
	public static int activeState = 0;
	public static bool inactive = true;

	void OnEnable()
	{
		activeState++;
		inactive = false;
	}

	void OnDisable()
	{
		activeState--;
		inactive = activeState == 0;
	}
}
