/*
 * Makes this AudioSource fully 3D. It either loops the clip named soundName from Start, or plays
 * soundName at this position on collisions with an object named EdgeColliders.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ObjectAudio : MonoBehaviour {
	public string soundName;
	public bool constantSound;
	public float volume = 2;

	private bool grounded;
	private bool isPlaying;
	private bool initLandDone;

	void Start () {
		GetComponent<AudioSource>().spatialBlend = 1;
		
		if(constantSound && soundName != string.Empty) {
			AudioClip clip;
			AudioManager.Instance().FindClip(soundName, out clip);
			GetComponent<AudioSource>().clip = clip;
			AudioManager.Instance().Play(GetComponent<AudioSource>(), volume, 1.0f, true);
		}
	}
	
	void OnCollisionEnter2D(Collision2D other) {
		if(!constantSound && initLandDone && other.gameObject.name == "EdgeColliders") {
			AudioManager.Instance().Play3D(soundName, transform.position, volume, 1.0f);
		}
		
		// The first collision with any object only arms the sound, so the initial landing stays
		// silent.
		if(!initLandDone) {
			initLandDone = true;
		}
	}
}
