/*
 * Plays one randomly chosen footstep clip per PlayerStep call through the AudioManager, drawing
 * volume and pitch from their ranges. The clip is looked up by the Stepsound name plus a numbered
 * suffix.
 */
using UnityEngine;

public class PlayerSoundEvents : MonoBehaviour {
    public enum Stepsound {
        player_step_default,
        player_step_snow,
        player_step_stone,
        player_step_wood,
        player_step_wheelchair
    }
    public Stepsound stepsound;

    private AudioSource myAudio;
    public Vector2 volumeRange = new Vector2(0.8f, 1f);
    public Vector2 pitchRange = new Vector2(0.8f, 1f);
    private float lastEventTime;
    public int clipCount = 1;

    private void Start() {
        myAudio = gameObject.AddComponent<AudioSource>();
    }

    private void PlayerStep() {
        // Time.time holds one value within a frame, so a second call in the same frame returns
        // early and two steps never start together.
        if (lastEventTime == Time.time) {
            return;
        }

        lastEventTime = Time.time;

        AudioClip clip;

        // The int Random.Range excludes its upper bound. With clipCount 3 the suffix is 1, 2 or 3,
        // as in "player_step_wood2"; with clipCount 1 it is always 1.
        AudioManager.Instance()
            .FindClip(stepsound.ToString() + Random.Range(1, clipCount + 1), out clip);

        myAudio.clip = clip;
        myAudio.Stop();

        AudioManager.Instance()
            .Play(myAudio, Random.Range(volumeRange.x, volumeRange.y), Random.Range(pitchRange.x, pitchRange.y), false);
    }

    public void StopPlayerSteps() {
        myAudio.Stop();
    }
}
