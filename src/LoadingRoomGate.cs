/*
 * A loading-room door that loads a level when the Fire button or a touch tap comes while the
 * player stands in its trigger. Start picks, by gate type, both the level to load and the index to
 * highlight in LoadingRoomProgress. The trigger callbacks arm the gate and highlight that index,
 * and a locked story gate has its collider and listed objects turned off.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingRoomGate : MonoBehaviour {

	public LoadingRoomGate.GateType gateType;
	public TouchActionButton touchActionButton;
	public LoadingRoomProgress progress;

	int levelID;
	int levelIndex;
	StoryPlayer player;

	LastPlayedData levelData;
	bool canAct;
	bool wasCompleted;

	public List<GameObject> disableObjects = new List<GameObject> ();

	public enum GateType
	{
		Next,
		Story,
		Replay
	}

	void Start () {
		player = FindObjectOfType<StoryPlayer> ();
		levelData = LastPlayedContainer.lastPlayedData;
		if (gateType == GateType.Story) {
			if (!levelData.isAllowedToPlayLastStoryLevel) {

				GetComponent<Collider2D>().enabled = false;

				foreach(GameObject o in disableObjects)
				{
					o.SetActive(false);
				}
			}
		}

		switch (gateType) {
		case GateType.Next:
			levelID = levelData.GetNextLevel ().id;
			levelIndex = levelData.nextLevelId;
			break;
		case GateType.Replay:
			levelID = levelData.GetLastPlayedLevel ().id;
			levelIndex = levelData.lastPlayedId;
			break;
		case GateType.Story:
			levelID = levelData.GetStoryLevel ().id;
			levelIndex = levelData.storyLevelId;
			break;
		default:
			break;
		}
	}

	void Update () {
		if (!canAct) {
			return;
		}
		if (gateType == GateType.Story) {
			if (!levelData.isAllowedToPlayLastStoryLevel) {
				return;
			}
		}
		if (InputManager.GetButtonDown ("Fire") || touchActionButton.clicked) {
			player.useInput = false;
			ChangeLevel ();
		}
	}

	void NextLevel ()
	{
		SceneLoader.Loader.Load (levelID);
	}

	public void ChangeLevel()
	{
		if (wasCompleted) {
			return;
		}
		// wasCompleted makes a second press do nothing while the fades run. The level loads only
		// after the light fade in, the light fade out and a one-second camera fade to black, while
		// the sound plays at once.
		wasCompleted = true;
		LightFade.FadeIn (0.0f, 0.2f, 0.0f, () => {
			LightFade.FadeOut(0.0f, 1.0f, 0.0f, () => {
				CameraFade.FadeOut(0.0f, 1.0f, 0.5f, Color.black, NextLevel);
			});
		});
		AudioManager.Instance().Play2D("level-complete");
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.GetComponent<StoryPlayer> ()) {
			canAct = true;
			// levelIndex, not levelID, selects the progress button, and the trigger event is then
			// forwarded so the progress panel reacts as well.
			progress.Select(levelIndex);
			progress.SendMessage("OnTriggerEnter2D", other);
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.GetComponent<StoryPlayer> ()) {
			canAct = false;
			progress.SendMessage("OnTriggerExit2D", other);
		}
	}
}
