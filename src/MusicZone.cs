using UnityEngine;

/// <summary>
/// Start forces the box into a trigger, so a collider set up as solid in the scene still only fires
/// enter and exit events.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class MusicZone : MonoBehaviour {
	
	public AudioClip musicClip;
	public float fadeDuration = 1.0f;
	public float volume = 1.0f;

    void Start()
    {
        GetComponent<Collider2D>().isTrigger = true;
    }

	void OnTriggerEnter2D(Collider2D other) {
		
		if(other.GetComponent<StoryPlayer>() || other.GetComponent<MainPlayer>()) {

            // If we've already set this music clip, and it's still playing, don't bother continuing
            if (musicClip != null && AudioManager.Instance().IsMusicPlaying(musicClip))
            {
                return;
            }

			// The outgoing clip is saved before stopping, so leaving the zone can bring it back.
			AudioManager.Instance().SaveMusic();
			AudioManager.Instance().SetMusicPitch(1.0f);
			AudioManager.Instance().StopMusic(fadeDuration);
			
	        if (musicClip != null) {
				AudioManager.Instance().SetMusicVolume(volume, 0.0f);
	            AudioManager.Instance().PlayMusic(musicClip, fadeDuration, true);
	        }
		}
	}
	
	void OnTriggerExit2D (Collider2D other) {

		// Only the player leaving restores the saved music, as only the player entering changed it.
		if(!other.GetComponent<StoryPlayer>() && !other.GetComponent<MainPlayer>()) return;

        AudioClip savedClip = AudioManager.Instance().GetSavedMusic();

        // If we're still playing the music that we entered, don't switch music back
        if (musicClip != null && AudioManager.Instance().IsMusicPlaying(savedClip))
        {
            return;
        }

		AudioManager.Instance().SetMusicPitch(1.0f);
		AudioManager.Instance().StopMusic(fadeDuration);
		
		// A null saved clip leaves silence after the fade-out.
		if(savedClip != null) {
			AudioManager.Instance().SetMusicVolume(volume, 0.0f);
	        AudioManager.Instance().PlayMusic(savedClip, fadeDuration, true);
		}
	}
}
