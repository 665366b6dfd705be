/*
 * Builds the loading room's chapter progress row, one button per level, and highlights the entry a
 * gate selects. Awake also creates a separate door button whose success, progress and glow copy
 * the chapter selector button.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingRoomProgress : MonoBehaviour {

	bool fadeIn;
	public UILoadingRoom ui;
	int activeIndex = -1;
	List<SelectorButton> buttons;

	[HideInInspector]
	public ChapterSelectorButton doorBtn;

	void Awake()
	{
		doorBtn = ui.InstantiateUI (ui.lastStoryLevelDoor, ui.mainContainer.parent).gameObject.GetComponent<ChapterSelectorButton> ();
		doorBtn.GetComponent<Animator> ().Play ("Highlighted");
	}

	void Start () {
		buttons = new List<SelectorButton> ();

		LastPlayedData data = LastPlayedContainer.lastPlayedData;
		LevelCollectionChapter chapter = data.chapter;
		string[] completedLevelGuids = LastPlayedContainer.completedLevelGUIDs;
		GameObject container = ui.AddContainer ();

		// Buttons are added in chapter order, so list indices match the level indices that
		// LoadingRoomGate passes to Select. A level whose name contains _story_ gets a story
		// button, or the last-level button when it is the chapter's final level.
		for (int i = 0; i < chapter.levels.Count; i++) {
			LevelCollectionLevel lvl = chapter.levels[i];
			SelectorButton btn = null;
			if(lvl.name.Contains("_story_"))
			{
				if(i != (chapter.levels.Count - 1))
				{
					btn = ui.AddStoryButton(container.transform).GetComponent<SelectorButton>();
				}
				else
				{
					btn = ui.AddLastLevelButton(container.transform).GetComponent<SelectorButton>();
				}
			}
			else
			{
				btn = ui.AddLevelButton(container.transform).GetComponent<SelectorButton>();
			}

			btn.enabled = true;
			foreach(string guid in completedLevelGuids)
			{
				if(guid == lvl.guid)
				{
					btn.success = true;
					break;
				}
			}

			// Matches this exact type only. Its state is copied to the door button, and both glow
			// when the level is not completed and the third progressInfo entry equals 1.
			if (btn.GetType () == typeof(ChapterSelectorButton)) {
				ChapterSelectorButton sBtn = (btn as ChapterSelectorButton);
				doorBtn.success = sBtn.success;
				sBtn.progress = data.progressInfo [2];
				doorBtn.progress = sBtn.progress;
				if(sBtn != null && sBtn.success == false && data.progressInfo[2] == 1)
				{
					sBtn.SetGlow(true);
					doorBtn.SetGlow(true);
				}
				else
				{
					sBtn.SetGlow(false);
					doorBtn.SetGlow(false);
				}
			}

			buttons.Add(btn);
		}
	}

	void Update () {
	}

	public void Select(int index)
	{
		// Highlights the chosen button, plays Deselect only on the one active before and resets
		// the rest. On the first call activeIndex is -1, so nothing is deselected.
		int lastIndex = activeIndex;
		for (int i = 0; i < buttons.Count; i++) {
			if(i == index)
			{
				buttons[i].GetComponent<Animator>().Play ("Highlighted");
				activeIndex = i;
			}
			else if(i == lastIndex)
			{
				buttons[i].GetComponent<Animator>().Play ("Deselect");
			}
			else
			{
				buttons[i].GetComponent<Animator>().Play ("Normal");
			}
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.GetComponent<StoryPlayer> ()) {
			fadeIn = true;
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (other.GetComponent<StoryPlayer> ()) {
			fadeIn = false;
			for (int i = 0; i < buttons.Count; i++) {
				buttons[i].GetComponent<Animator>().Play ("Deselect");
			}
		}
	}
}
