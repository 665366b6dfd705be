/*
 * Plays a 2D sound on each enable. With playOnRendererEnable set, it instead plays each time the
 * Renderer goes from disabled to enabled, checked every frame.
 */
using UnityEngine;

public class PlayAudioOnEnable : MonoBehaviour {
	public string soundname;
	public bool playOnRendererEnable;
	bool soundPlayed;
	
	void OnEnable() {
		if(!playOnRendererEnable) {
			AudioManager.Instance().Play2D(	soundname, 1.0f, 1.0f);
		}
	}
	
	void Update() {
		if(playOnRendererEnable) {
			if(GetComponent<Renderer>().enabled && !soundPlayed) {
				AudioManager.Instance().Play2D(soundname, 1.0f, 1.0f);
				soundPlayed = true;
			} else if(!GetComponent<Renderer>().enabled && soundPlayed) {
				soundPlayed = false;
			}	
		}
	}
}
