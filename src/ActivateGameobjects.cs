using System.Collections.Generic;
using UnityEngine;

public class ActivateGameobjects : MonoBehaviour
{
	public List<GameObject> targets;
	public Transform trackObject;
	public bool activate = true;
	
	void Start()
	{
		if(trackObject == null)
		{
			trackObject = FindObjectOfType<StoryPlayer>().transform;
		}
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		// Only the tracked object triggers; by default that is the StoryPlayer found at Start.
		if(other.transform == trackObject)
		{
			foreach(GameObject target in targets)
			{
				target.SetActive(activate);
				
				// Includes the target itself, and every descendant, inactive ones too, gets the same state explicitly.
				Transform[] allChildren = target.GetComponentsInChildren<Transform>(true);
				foreach(Transform child in allChildren)
				{
					child.gameObject.SetActive(activate);
				}
			}
		}
	}
}
