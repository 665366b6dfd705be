/*
 * Level indicator for a chapter's last story level, showing a progress slider and a glow image. It
 * loads its level only once progress is full; otherwise it reports how many levels are left.
 */
using ContentSlider;
using System;
using UnityEngine;
using UnityEngine.UI;
using Slider = UnityEngine.UI.Slider;

public class EndIndicator : LevelIndicator
{
	private Slider slider;

	public Image glowImage;

	public float progress
	{
		get { return slider.normalizedValue; }
		set { slider.normalizedValue = value; }
	}

	public override void Awake()
	{
		// Awake sets the inherited image, sprite, animator and button itself, then starts inactive
		// with progress 0 and no glow. The glow image is the third Image found on this object and
		// its children.
		Image[] images = GetComponentsInChildren<Image> ();

		image = GetComponent<Image> ();
		defaultSprite = image.sprite;
		animator = transform.GetComponent<Animator> ();

		glowImage = images[2];
		SetGlow (false);

		slider = transform.GetComponentInChildren<Slider> ();
		progress = 0f;

		button = GetComponent<Button> ();
		button.onClick.AddListener (() => Click ());

		M_SetActive (false);
	}

	public void SetGlow(bool active)
	{
		glowImage.gameObject.SetActive (active);
	}

	public override void LoadLevel (Action callbackSuccess = null, Action callbackFail = null)
	{
        // An id of -1 makes loading do nothing, and neither callback is called.
        if(id != -1)
        {
            if (progress >= 1f)
            {
                if(callbackSuccess != null)
                {
                    callbackSuccess();
                }

                MenuActivator.CloseMenu(false);
                SceneLoader.Loader.Load(id, Lighting2D.ReInitialize);
            }
            else
            {
                if(callbackFail != null)
                {
                    callbackFail();
                }

                UILockedNotification.Show(ProgressManager.pCollection.GetLevelsLeftCount(ProgressManager.lCollection.GetSceneGUIDById(id)));
            }
        }
	}
}
