using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System;

namespace SceneLoader
{
	/// <summary>
	/// Persistent singleton, created from Resources on first use, that loads scenes while sending
	/// progress to the loading visuals.
	/// </summary>
	public class Loader : MonoBehaviour
	{
		private static Loader _instance;

		public GameObject loadingVisualsPrefab;
		private List<GameObject> loadingVisuals = new List<GameObject>();
		
		private static Loader instance 
	{
			get {
				if(_instance == null) {
					// Requires a prefab at Resources/SceneLoader/SceneLoader carrying a Loader.
					GameObject g = GameObject.Instantiate(Resources.Load("SceneLoader/SceneLoader") as GameObject); 
					GameObject.DontDestroyOnLoad(g); //redundancy with singleton, added to ensure that its the option for only one 
					                                  //existing sceneloader instance at any given moment. 
					_instance = g.GetComponent<Loader>(); 
					// Setup is called on the instance itself, so its visuals prefab is the one
					// configured on the Resources prefab.
					_instance.Setup(_instance);
				}
				return _instance;
			}
		}
		
		//Setting up the loader (the objects that will respond to the progress bar update), dont wanan be destryed on load 
		private void Setup(Loader inLoader)
		{
			GameObject g = GameObject.Instantiate(inLoader.loadingVisualsPrefab); 
			GameObject.DontDestroyOnLoad(g);
			
			Transform[] children = g.GetComponentsInChildren<Transform>();
			
			foreach(Transform t in children)
			{
				// GetComponentsInChildren includes the root, so the root also receives
				// ProgressUpdate.
				inLoader.loadingVisuals.Add(t.gameObject);
			}
		}
		
		//Sending a message to all remaining loader visual components with the progress update level
		private void SendProgressUpdate(float inProgress) 
		{
			foreach(GameObject g in loadingVisuals)
			{
				// DontRequireReceiver lets objects without a ProgressUpdate method be skipped
				// silently.
				g.SendMessage("ProgressUpdate", inProgress, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		// Load a scene by name and register a callback for when it is complete 
		public static void Load(string inName, Action callback = null)
		{
			instance.StartCoroutine(IELoad(inName, callback));		
		}
		public static void Load(int id, Action callback = null)
		{
			instance.StartCoroutine(IELoad(id, callback));		
		}
		
		// Coroutine while the scene is loading 
		private static IEnumerator IELoad(string inName, Action callback)
		{
			// The screen is blacked out and input disabled first; both are undone only by the
			// fade-in at the end.
			CameraFade.SetScreenColor(new Color(0,0,0,1));
			InputManager.Disable();
			AudioManager.Instance().StopVoice();
			AsyncOperation loader = Application.LoadLevelAsync(inName);
			// Polled every 0.1 s, so the bar updates at most ten times a second.
			while (loader.progress < 1f)
			{
				instance.SendProgressUpdate(loader.progress);
				yield return new WaitForSeconds(0.1f);	
			}
			yield return new WaitForSeconds(0.01f);
			instance.SendProgressUpdate(1); 
			//if a callback function is passed as a parameter, call it.
			if(callback != null) callback.Invoke();
			// Input is enabled only when the fade completes, after the callback has run.
			CameraFade.FadeIn(0.25f, 1, 0, Color.black, InputManager.Enable);
		}
		
		// Coroutine while the scene is loading 
		private static IEnumerator IELoad(int id, Action callback)
		{
			CameraFade.SetScreenColor(new Color(0,0,0,1));
			InputManager.Disable();
			AudioManager.Instance().StopVoice();
			AsyncOperation loader = Application.LoadLevelAsync(id);
			while (loader.progress < 1f)
			{
				instance.SendProgressUpdate(loader.progress);
				yield return new WaitForSeconds(0.1f);	
			}
			yield return new WaitForSeconds(0.01f);
			instance.SendProgressUpdate(1); 
			//if a callback function is passed as a parameter, call it.
			if(callback != null) callback.Invoke();
			CameraFade.FadeIn(0.25f, 1, 0, Color.black, InputManager.Enable);
		}
	}

}
