/*
 * Keeps one inactive instance of each character puppet the scene may need, keyed by GFXID, and
 * swaps which one is shown under the player. Setup, called from StoryPlayer.Awake, builds the
 * start puppet plus one per distinct ChangePlayerGFX target in the scene, then shows the start
 * one; ForcePrepareGFX adds more later. ChangeGFX exposes the shown puppet's Animator and
 * Puppet2D_GlobalControl through public fields that StoryPlayer reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryPlayerGFX : MonoBehaviour
{
	public enum GFXID
	{
		None,
		
		Anger,
		Bargaining,
		Default,
		Denial,
		Depression,
		School,
		Wedding,
		Wheelchair,
		WifeBargaining,
		HospitalYoung,
		Menu,
		
		White
	}
	
	GameObject gfxCurrent;
	[HideInInspector]
	public GFXID currentID;
	[HideInInspector]
	public Animator animator;
	[HideInInspector]
	public Puppet2D_GlobalControl puppet;
	
	StoryPlayer player;
	
	public GFXID startAs = GFXID.Default;
	
	[System.Serializable]
	public class PlayerGFX
	{
		public StoryPlayerGFX.GFXID id;
		public GameObject puppet;
	}
	public List<PlayerGFX> playerGFX = new List<PlayerGFX>();
	
	Dictionary<GFXID, GameObject> gfxObjects = new Dictionary<GFXID, GameObject>();
	
	public void Setup(StoryPlayer inPlayer)
	{
		player = inPlayer;
		
		PrepareGFXObjects(transform);
		ChangeGFX(startAs);
	}
	
	void PrepareGFXObjects(Transform inParent)
	{
		//add start object
		gfxObjects.Add(startAs, Instantiate(GetPlayerGFX(startAs).puppet));
		// The start puppet is not parented here; ChangeGFX parents it to the player when it is
		// shown.
		gfxObjects[startAs].SetActive(false);
		
		ChangePlayerGFX[] gfxTriggers = FindObjectsOfType<ChangePlayerGFX>();
		foreach(ChangePlayerGFX current in gfxTriggers)
		{
			// Several triggers may share a target, so each id is instantiated only once.
			if(gfxObjects.ContainsKey(current.changeTo))
			{
				continue;
			}
			
			gfxObjects.Add(current.changeTo, Instantiate(GetPlayerGFX(current.changeTo).puppet));
			gfxObjects[current.changeTo].transform.parent = inParent;
			gfxObjects[current.changeTo].transform.localPosition = Vector3.zero;
			gfxObjects[current.changeTo].SetActive(false);
		}
	}
	
	public void ForcePrepareGFX(GFXID id)
	{
		if(gfxObjects.ContainsKey(id))
		{return;}
		
		gfxObjects.Add(id, Instantiate(GetPlayerGFX(id).puppet));
		gfxObjects[id].transform.parent = transform;
		gfxObjects[id].transform.localPosition = Vector3.zero;
		gfxObjects[id].SetActive(false);
	}
	
	/// <summary>
	/// Linear search of the inspector list; returns null when no entry matches the id.
	/// </summary>
	PlayerGFX GetPlayerGFX(GFXID inID)
	{
		foreach(PlayerGFX current in playerGFX)
		{
			if(current.id == inID)
			{
				return current;
			}
		}
		
		return null;
	}
	
	GameObject GetGFXObject(GFXID inID)
	{
		// The dictionary indexer throws for an id that was never prepared.
		return gfxObjects[inID];
	}
	
	public void ChangeGFX(GFXID inGFXID)
	{
		// Re-selecting the current id is ignored, and so is a switch from Anger to White.
		if((currentID == inGFXID) || (currentID == GFXID.Anger && inGFXID == GFXID.White))
		{
			return;
		}
		
		currentID = inGFXID;
		
		if(gfxCurrent != null)
		{
			gfxCurrent.SetActive(false);
		}
		
		gfxCurrent = GetGFXObject(inGFXID);
		gfxCurrent.SetActive(true);
		gfxCurrent.transform.parent = player.transform;
		
		//spawn new gfx on top of old gfx
		RaycastHit2D hit = Physics2D.Raycast(player.transform.position , -Vector2.up , 100 , player.layerMask);
		if(hit)
		{
			// The new puppet is placed 0.03 below the ground point found under the player.
			gfxCurrent.transform.position = new Vector2(hit.point.x , hit.point.y - 0.03f);
		}
		
		animator = gfxCurrent.GetComponent<Animator>();
		puppet = gfxCurrent.GetComponent<Puppet2D_GlobalControl>();
	}
}
