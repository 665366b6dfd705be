/*
 * Plays the named 2D sound if a name is given, and separately plays the sound3D source through the
 * AudioManager.
 */
using UnityEngine;

public class PlayAudioFromAnimation : MonoBehaviour {
	public AudioSource sound3D;
	
	private void PlaySound(string soundName) {
		if(soundName != string.Empty){
			AudioManager.Instance().Play2D(soundName, 1.0f, 1.0f);
		}
		
		if(sound3D != null){
			AudioManager.Instance().Play(sound3D, 1.0f, 1.0f, false);
		}
	}
}
