using UnityEngine;

/// <summary>
/// The loading room's UI: builds the chapter progress strip (a container of level buttons under
/// mainContainer) from its prefabs.
/// </summary>
public class UILoadingRoom : MonoBehaviour
{
	public RectTransform mainContainer;

	public RectTransform containerPrefab;
	public RectTransform levelButtonPrefab;
	public RectTransform storyButtonPrefab;
	public RectTransform lastLevelButtonPrefab;
	// The door's own button, shown beside the strip.
	public RectTransform lastStoryLevelDoor;

	public RectTransform InstantiateUI(RectTransform prefab, Transform parent)
	{
		RectTransform ui = Instantiate (prefab);
		ui.SetParent (parent, false);
		return ui;
	}

	public GameObject AddContainer()
	{
		return InstantiateUI (containerPrefab, mainContainer).gameObject;
	}

	public GameObject AddLevelButton(Transform parent)
	{
		return InstantiateUI (levelButtonPrefab, parent).gameObject;
	}

	public GameObject AddStoryButton(Transform parent)
	{
		return InstantiateUI (storyButtonPrefab, parent).gameObject;
	}

	public GameObject AddLastLevelButton(Transform parent)
	{
		return InstantiateUI (lastLevelButtonPrefab, parent).gameObject;
	}
}
