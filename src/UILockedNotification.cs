using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The notice that a level is locked, with the number of levels still to complete.
/// </summary>
public class UILockedNotification : MonoBehaviour
{
	static UILockedNotification instance;

	public GameObject notification;
	public Text levelsLeftText;

	void Awake()
	{
		instance = this;
	}

	public static void Show(int levelsLeft)
	{
		if (instance == null)
			return;

		instance.levelsLeftText.text = levelsLeft.ToString ();
		instance.notification.SetActive (true);
	}

	public static void Hide()
	{
		if (instance == null)
			return;

		instance.notification.SetActive (false);
	}
}
