using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A selectable level button: the level it stands for, its preview sprite and whether it was
/// completed.
/// </summary>
public class SelectorButton : Selectable
{
	[HideInInspector]
	public Image image;
	[HideInInspector]
	public Sprite defaultSprite;

	public LevelCollectionLevel level;
	public Sprite levelSprite;
	[HideInInspector]
	public bool success;

	protected override void Awake()
	{
		image = GetComponent<Image> ();
		defaultSprite = image.sprite;
	}

	/// <summary>
	/// Nothing happens when the level has no name; otherwise the menu closes and the level loads.
	/// </summary>
	public virtual void LoadLevel(Action callbackSuccess = null, Action callbackFail = null)
	{
		if (level.name != null) {
			if (callbackSuccess != null) {
				callbackSuccess ();
			}

			MenuActivator.CloseMenu (false);

			SceneLoader.Loader.Load (level.id, Lighting2D.ReInitialize);
		}
	}
}
