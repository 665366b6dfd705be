using UnityEngine;

/// <summary>
/// The menu's sounds, played as 2D effects through the AudioManager.
/// </summary>
public class MenuAudio : MonoBehaviour
{
	public AudioClip selectClip;
	public AudioClip errorClip;
	public AudioClip upClip;
	public AudioClip downClip;

	public void PlaySelectRaw() { AudioManager.Instance ().Play2D (selectClip); }
	public void PlayErrorRaw()  { AudioManager.Instance ().Play2D (errorClip); }
	public void PlayUpRaw()     { AudioManager.Instance ().Play2D (upClip); }
	public void PlayDownRaw()   { AudioManager.Instance ().Play2D (downClip); }
}
