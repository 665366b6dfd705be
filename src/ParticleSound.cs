/*
 * Plays a 2D sound once, with a random pitch, each time this particle system goes from no
 * particles to some. It re-arms when the count drops back to zero.
 */
using UnityEngine;

public class ParticleSound : MonoBehaviour {
	public string sound2D;
	private bool soundFired;
	
	public float volume = 1.0f;
	public Vector2 pitchRange = new Vector2(0.8f, 1.0f);
	
	void Update () {
		if(GetComponent<ParticleSystem>().particleCount > 0 && !soundFired) {
			AudioManager.Instance().Play2D(sound2D, volume, Random.Range(pitchRange.x, pitchRange.y));
			
			soundFired = true;
		} else if(soundFired && GetComponent<ParticleSystem>().particleCount <= 0) {
			soundFired = false;
		}
	}
}
