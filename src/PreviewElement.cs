/*
 * Exposes the sprite of the first Image in its own hierarchy as a settable property.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreviewElement : MonoBehaviour {


	Image image;

	public Sprite sprite {
		get {
			return image.sprite;
		}
		set {
			image.sprite = value;
		}
	}


	void Awake()
	{
		image = GetComponentInChildren<Image> ();
	}


}
