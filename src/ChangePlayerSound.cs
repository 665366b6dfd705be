/*
 * Swaps the player's footstep sound as the player crosses this trigger. The player's current sound
 * settings are saved on first entry, and while the player stays inside, the side of this object's
 * x the player is on picks either the saved or the new settings. Where the player stands relative
 * to this object at Start decides which side counts as new.
 */
using UnityEngine;

public class ChangePlayerSound : MonoBehaviour {
    public Vector2 newVolumeRange = new Vector2(0.8f, 1f);
    public Vector2 newPitchRange = new Vector2(0.8f, 1f);
    public PlayerSoundEvents.Stepsound newSound;
    public int newClipCount;

    private PlayerSoundEvents.Stepsound oldSound;
    private Vector2 oldVolumeRange = Vector2.zero;
    private Vector2 oldPitchRange = Vector2.zero;
    private int oldClipCount;
    
    private StoryPlayer player;
    /// <summary>
    /// True when the player starts to the right of this object, which flips the mapping so the new
    /// sound applies on the left side instead of the right.
    /// </summary>
    private bool inverseChange;

    private void Start() {
        player = FindObjectOfType<StoryPlayer>();
        if (player.transform.position.x > transform.position.x) {
            inverseChange = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.GetComponent<StoryPlayer>()) {
            // Vector2.zero marks that nothing is saved yet, so later entries keep the first saved
            // settings rather than capturing the new ones.
            if (oldVolumeRange == Vector2.zero) {
                oldSound = player.GetComponentInChildren<PlayerSoundEvents>().stepsound;
                oldVolumeRange = player.GetComponentInChildren<PlayerSoundEvents>().volumeRange;
                oldPitchRange = player.GetComponentInChildren<PlayerSoundEvents>().pitchRange;
                oldClipCount = player.GetComponentInChildren<PlayerSoundEvents>().clipCount;
            }
        }
    }

    private void OnTriggerStay2D(Collider2D other) {
        if (other.GetComponent<StoryPlayer>()) {
            if (other.transform.position.x > transform.position.x) {
                if (inverseChange) {
                    ChangeSound(other.gameObject, oldSound, oldVolumeRange, oldPitchRange, oldClipCount);
                }
                else {
                    ChangeSound(other.gameObject, newSound, newVolumeRange, newPitchRange, newClipCount);
                }
            }
            else {
                if (inverseChange) {
                    ChangeSound(other.gameObject, newSound, newVolumeRange, newPitchRange, newClipCount);
                }
                else {
                    ChangeSound(other.gameObject, oldSound, oldVolumeRange, oldPitchRange, oldClipCount);
                }
            }
        }
    }

    private void ChangeSound(GameObject target, PlayerSoundEvents.Stepsound stepsound, Vector2 volumeRange, Vector2 pitchRange, int clipCount = 1) {
        PlayerSoundEvents playerSounds = target.GetComponentInChildren<PlayerSoundEvents>();
        
        // Only a differing step sound causes a write, so if old and new share one Stepsound value,
        // the volume range, pitch range and clip count stay as they are.
        if (playerSounds.stepsound != stepsound) {
            playerSounds.stepsound = stepsound;
            playerSounds.volumeRange = volumeRange;
            playerSounds.pitchRange = pitchRange;
            playerSounds.clipCount = clipCount;
        }
    }
}
