/*
 * Plays this AudioSource while the running player advances past the furthest x reached so far, and
 * pauses it otherwise. Tracking starts at the collider's left edge, or its right edge when the
 * direction is flipped. Crossing maxPos stops the sound.
 */
using UnityEngine;

public class PlaySoundByPosition : MonoBehaviour {
	public bool flipDirection;
	public Transform maxPos;
	
	private float latestPosX;
	private StoryPlayer target;
	
	private Bounds myBounds;
    private AudioSource myAudio;
	
	void Start() {	
		if(target == null) {
			target = FindObjectOfType<StoryPlayer>();
		}
		
        myBounds = GetComponent<Collider2D>().bounds;
        myAudio = GetComponent<AudioSource>();
		
		if(flipDirection) {
        	latestPosX = myBounds.max.x;
		} else {
			latestPosX = myBounds.min.x;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(flipDirection) {
			
			// Stop rewinds the clip, unlike the Pause below, so the sound restarts from its
			// beginning if the player comes back.
			if(target.transform.position.x < maxPos.position.x) {
				if(myAudio.isPlaying) {
					myAudio.Stop();
				}
				
				return;
			}
			
            // A RunSpeed of 0 means the player is standing, so the sound pauses even at a new
            // furthest point.
            if ((target.transform.position.x <= latestPosX) && target.GetComponentInChildren<Animator>().GetFloat("RunSpeed") != 0)
            {
				if(!myAudio.isPlaying) {
					myAudio.Play();
				}
				
                latestPosX = target.transform.position.x;
            }
            else
            {

                if (myAudio.isPlaying) {
					myAudio.Pause();
				}

            }			
		} else {
			if(target.transform.position.x > maxPos.position.x) {
				if(myAudio.isPlaying) {
					myAudio.Stop();
				}
				
				return;
			}
			
            // For example, with latestPosX 3, player x 4 and RunSpeed 1, the sound plays and the
            // mark becomes 4. Moving back to 3.5 then pauses it.
            if ((target.transform.position.x >= latestPosX) && target.GetComponentInChildren<Animator>().GetFloat("RunSpeed") != 0)
            {
				if(!myAudio.isPlaying) {
					myAudio.Play();
				}
				
                latestPosX = target.transform.position.x;
            }
            else
            {
                if (myAudio.isPlaying) {
                    myAudio.Pause();
                }
            }
		}
	}
}
