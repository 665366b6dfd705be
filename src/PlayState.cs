using UnityEngine;

/// <summary>
/// Plays a particular animator state when the object spawns
/// </summary>
public class PlayState : MonoBehaviour {
    private Animator anim; // The animator attached to the gameobject

    public string stateToPlay; // Animations will trigger that match the state's name, case-sensitive

    public string setTriggerOnGive;
    public string setBoolOnGive;

    private void Start() {
        if (GetComponent<Animator>() != null) {
            anim = GetComponent<Animator>();
        }

        // Plays the animation chosen
        if (anim != null && stateToPlay != string.Empty) {
            anim.Play(stateToPlay);
        }
    }

    /// <summary>
    /// Called by ProceduralAnimation.TakeObject on the giver. Uses the Animator found in Start.
    /// </summary>
    public void Give() {
        if (setTriggerOnGive != string.Empty) {
            anim.SetTrigger(setTriggerOnGive);
        }

        if (setBoolOnGive != string.Empty) {
            // Toggles the bool on every call, so a second give restores its previous value.
            if (anim.GetBool(setBoolOnGive)) {
                anim.SetBool(setBoolOnGive, false);
            }
            else {
                anim.SetBool(setBoolOnGive, true);
            }
        }
    }
}
