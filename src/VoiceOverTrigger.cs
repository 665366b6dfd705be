using UnityEngine;

/// <summary>
/// Plays the level's voice-over line "<scene>_<localClipID>" the first time the player or its mirror twin enters this
/// object's trigger.
/// </summary>
public class VoiceOverTrigger : MonoBehaviour
{
    public string localClipID;

    AudioClip clip;
    bool played;

    public void PreloadVoiceOver()
    {
        clip = VoiceOverCore.LoadVoiceFile(localClipID, true);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (played || !(other.GetComponent<MainPlayer>() || other.GetComponent<MirrorPlayer>())) return;
        played = true;
        VoiceOverCore.Play(Application.loadedLevelName + "_" + localClipID, clip);
    }
}
