/*
 * Trigger zone that, when a StoryPlayer or MainPlayer enters, fades out the current music and, if
 * a clip is set and not already playing, fades it in at the set volume.
 */
using UnityEngine;

[RequireComponent (typeof(BoxCollider2D))]
public class ChangeMusic : MonoBehaviour
{
	public AudioClip musicClip;
	public bool killAfterUse;
	public float fadeDuration = 1;
	public float volume = 1;
	
	void Start()
	{
		GetComponent<Collider2D>().isTrigger = true;
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.GetComponent<StoryPlayer>() || other.GetComponent<MainPlayer>())
		{
			if(musicClip != null && AudioManager.Instance().IsMusicPlaying(musicClip))
			{return;}
			
			AudioManager.Instance().SetMusicPitch(1);
			AudioManager.Instance().StopMusic(fadeDuration);
			
			if(musicClip != null)
			{
				AudioManager.Instance().SetMusicVolume(volume);
				AudioManager.Instance().PlayMusic(musicClip, fadeDuration);
			}
			
			if(killAfterUse)
			{
				// Destroy(this) removes only this component, so the collider stays but never
				// changes music again.
				Destroy(this);
			}
		}
	}
}
