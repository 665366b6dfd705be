/*
 * A quit button that ignores clicks during the first 0.2 seconds of unscaled time after each
 * enable.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class LeaveMenu : MonoBehaviour {

	Button btn;

	float delayedTime;
	
	void OnEnable()
	{
		delayedTime = Time.unscaledTime + 0.2f;
	}

	void Awake()
	{
		btn = GetComponent<Button> ();
		
		btn.onClick.AddListener (() => {
			if(Time.unscaledTime > delayedTime)
			QuitGameManager.QuitGame();
		});
	}


}
