/*
 * On scene start, puts the player at the story marker's x once all gameplay levels are played,
 * otherwise at the next-level marker's x, keeping its own y and z.
 */
using UnityEngine;

public class LoadingRoomPlayerPosition : MonoBehaviour {

	public Transform player;
	public Transform storyPos;
	public Transform nextPos;
	
	void Start () {
		LastPlayedData data = LastPlayedContainer.lastPlayedData;
		
		if (data.AllGameplayLevelsPlayed) {
			player.transform.position = new Vector3(storyPos.position.x, player.transform.position.y, player.transform.position.z);
		} else {
			player.transform.position = new Vector3(nextPos.position.x, player.transform.position.y, player.transform.position.z);
		}
	}
}
