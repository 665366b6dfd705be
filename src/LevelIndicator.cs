using ContentSlider;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Indicator of one level in a chapter row; its animator shows whether it is in view, completed
/// and holds a mind image.
/// </summary>
public class LevelIndicator : ContentSlider.Indicator
{
	[HideInInspector]
	public Image image;
	[HideInInspector]
	public Sprite defaultSprite;
	[HideInInspector]
	public Animator animator;
	[HideInInspector]
	public UnityEngine.UI.Button button;

	[HideInInspector]
	public int id = -1;
	[HideInInspector]
	public bool success;
	[HideInInspector]
	public bool hasMindimage;

	public override void Awake()
	{
		image = GetComponent<Image> ();
		defaultSprite = image.sprite;
		animator = transform.GetComponent<Animator> ();

		button = GetComponent<UnityEngine.UI.Button> ();
		button.onClick.AddListener (() => Click ());

		M_SetActive (false);
	}

	public override void M_SetActive(bool active)
	{
		base.M_SetActive (active);

		animator.Play (active ? "Highlighted" : "Normal");
		animator.SetBool ("Success", success);
		animator.SetBool ("MindImage", hasMindimage);
	}

	/// <summary>
	/// An id of -1 does nothing; otherwise the menu closes and the level loads.
	/// </summary>
	public virtual void LoadLevel (Action callbackSuccess = null, Action callbackFail = null)
	{
		if (id != -1)
		{
			if (callbackSuccess != null)
			{
				callbackSuccess ();
			}

			MenuActivator.CloseMenu (false);
			SceneLoader.Loader.Load (id, Lighting2D.ReInitialize);
		}
	}
}
