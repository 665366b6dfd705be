using UnityEngine;

/// <summary>
/// The menu's leave dialog; inactive tells that it is not shown.
/// </summary>
public class LeaveGame : MonoBehaviour
{
	public static bool inactive = true;

	void OnEnable()
	{
		inactive = false;
	}

	void OnDisable()
	{
		inactive = true;
	}
}
