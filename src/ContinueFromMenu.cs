/*
 * A button that resumes play, ignoring clicks for half a second after each enable. In scene 0 it
 * stops music, closes the menu and loads the last played level, or the first level of the first
 * chapter when that lookup returns -1. In any other scene it only closes the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[RequireComponent(typeof(Button))]
public class ContinueFromMenu : MonoBehaviour {
	
	Button btn;

	float delayedTime;
	
	void OnEnable()
	{
		delayedTime = Time.unscaledTime + 0.5f;
	}

	void Awake()
	{
		btn = GetComponent<Button> ();
		
		btn.onClick.AddListener (() => {
			if(delayedTime < Time.unscaledTime)
				Continue();
		});
	}

	public static void Continue()
	{
		if (Application.loadedLevel == 0) {

			Int32 id = ProgressManager.ContinueFromLastPlayed (false);

			if(id != -1)
			{


				AudioManager.Instance().PlayMusic(null,0,false);
				MenuActivator.CloseMenu(false);
				
				SceneLoader.Loader.Load(id, Lighting2D.ReInitialize);
			}
			else
			{
				AudioManager.Instance().PlayMusic(null,0,false);
				MenuActivator.CloseMenu(false);
				
				SceneLoader.Loader.Load(ProgressManager.lCollection.chapters[0].levels[0].id, Lighting2D.ReInitialize);
			}

		
		
		} else {
			MenuActivator.CloseMenu(true);
		}
	}

}
