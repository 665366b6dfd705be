/*
 * Plays one clip picked at random through this object's AudioSource, with volume set by the
 * AudioManager.
 */
using UnityEngine;

public class PlayAudioShot : MonoBehaviour {
	
	public AudioClip[] audioClips;
	
	
	private AudioSource myAudioSource;
	
	void Awake() {
		myAudioSource = GetComponent<AudioSource>();
	}
	
	
	private void PlayAudio() {
		if(audioClips.Length > 0) {
			// The integer Random.Range excludes its maximum, so the index is always within 0 to
			// Length - 1.
			int clipToPlay = Random.Range(0, audioClips.Length);
			
			myAudioSource.PlayOneShot(audioClips[clipToPlay], AudioManager.Instance().AdjustSoundVolume(1.0f));
		}
	}

}
