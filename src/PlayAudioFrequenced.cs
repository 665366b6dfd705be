/*
 * Plays a named 2D sound every frequenceInSecs seconds, with random volume and pitch. It counts
 * either every frame or only while a StoryPlayer stays in the trigger.
 */
using UnityEngine;

public class PlayAudioFrequenced : MonoBehaviour {
	public string audioName;
	public int frequenceInSecs = 0;
	public bool useOnTriggerZone;
	public Vector2 volumeRange = new Vector2(0.8f, 1.0f);
	public Vector2 pitchRange = new Vector2(0.8f, 1.0f);
	
	private float counter = 0;
	
	// Update is called once per frame
	void Update () {
		// A frequency of 0 or an empty name turns the timer off.
		if(!useOnTriggerZone && frequenceInSecs > 0 && audioName != string.Empty) {
			if(counter >= frequenceInSecs) {
				
				AudioManager.Instance().Play2D(audioName, Random.Range(volumeRange.x, volumeRange.y), Random.Range(pitchRange.x, pitchRange.y));
				// The frame that plays adds no time, so each interval is one frame longer than
				// frequenceInSecs.
				counter = 0;
			} else {
				counter += Time.deltaTime;
			}
		}
	}
	
	void OnTriggerStay2D(Collider2D other) {
		if(useOnTriggerZone && other.GetComponent<StoryPlayer>() && frequenceInSecs > 0 && audioName != string.Empty) {
			// The counter keeps its value when the player leaves, so the next visit resumes the
			// count.
			if(counter >= frequenceInSecs) {
				AudioManager.Instance().Play2D(audioName, Random.Range(volumeRange.x, volumeRange.y), Random.Range(pitchRange.x, pitchRange.y));
				counter = 0;
			} else {
				counter += Time.deltaTime;
			}
		}
	}
	
}
