/*
 * A chapter entry in the level menu with a progress slider and a glow image. Setting progress to
 * exactly 1 makes it playable. LoadLevel then closes the menu and loads the level, or runs the
 * fail callback and shows how many levels are left.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System;

public class ChapterSelectorButton : SelectorButton 
{
	bool _playable = false;

	public float progress
	{
		get{
			return slider.normalizedValue;
		}
		set{
			slider.normalizedValue = value;
			// Only a full slider unlocks the chapter; values below 1 leave isPlayable as it was.
			if (value == 1f) {
				isPlayable = true;
			}
		}
	}

	public bool isPlayable {
		get {
			return _playable;
		}
		set {
			_playable = value;
		}
	}

	public void SetGlow(bool active)
	{
		glowImage.gameObject.SetActive (active);
	}

	Slider slider;

	public Image glowImage;

	protected override void Awake()
	{ 
		
		Image[] imgs = GetComponentsInChildren<Image> ();
		
		image = GetComponent<Image>();
		defaultSprite = image.sprite;

		// Takes the third Image found in this hierarchy, so the child order of images matters
		// here.
		glowImage = imgs[2];
		
		SetGlow (false);

		slider = transform.GetComponentInChildren<Slider> ();

		progress = 0f;
	}

	protected override void OnEnable()
	{
		base.OnEnable ();
	}

	public override void LoadLevel(Action callbackSuccess = null, Action callbackFail = null)
	{
		if (level.name != null) {
			if (isPlayable) {
				if (callbackSuccess != null) {
					callbackSuccess ();
				}

				MenuActivator.CloseMenu (false);

				SceneLoader.Loader.Load (level.id, Lighting2D.ReInitialize);
			} else {
				if (callbackFail != null) {
					callbackFail ();
				}

				UILockedNotification.Show (ProgressManager.pCollection.GetLevelsLeftCount (level.guid));
			}
		} 
	}
}
