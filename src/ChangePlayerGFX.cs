using UnityEngine;

/// <summary>
/// Trigger zone that changes the story player's costume when the player enters.
/// </summary>
public class ChangePlayerGFX : MonoBehaviour {
    public StoryPlayerGFX.GFXID changeTo;

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.GetComponent<StoryPlayer>()) {
            other.gameObject.GetComponent<StoryPlayerGFX>().ChangeGFX(changeTo);
        }
    }
}
