using UnityEngine;
using UnityEngine.UI;

namespace SceneLoader
{
	public class LoadingBarExample : MonoBehaviour
	{
		Image panel;

		//Find componenet ref
		private void Awake()
		{
			panel = GetComponent<Image>();
		}
		
		//Respond to progress update (inProgress) see below for specific details. 
		//Note: this is already set up to work with the SceneLoader component!
		private void ProgressUpdate(float inProgress)
		{
			// Scales the bar horizontally by progress, so the pivot sets where the bar grows from.
			this.transform.localScale = new Vector3(inProgress, 1, 1);
			
			if(inProgress < 1)
			{
				panel.color = new Color (1, 1, 1, 1);
			}
			else
			{
				// At completion the panel becomes fully transparent rather than being disabled.
				panel.color = new Color (0, 0, 0, 0);	
			}	
		}
	}
}
