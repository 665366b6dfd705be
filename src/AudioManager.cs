using UnityEngine;
using System.Collections.Generic;

/// Functionality for managing sound effects.
///
/// 2D sound sources are used as-they-are, meaning that they will not attenuate with distance and can
/// be played with custom volume and panning. Generally suited to UI sounds.
///
/// 3D sound sources are pooled, which means there is a limit to the amount that can be played at any time.
/// When the maximum amount is reached, and new 3D sound source is requested to play, the sound source with the
/// highest distance from the listener is stopped. 3D sournd sources have a maximum audible range after which
/// they will not play at all. Sound sources beyond this range will simply be ignored.
/// 3D sound sources are faked, meaning they micmic the falloff of sound over distance, but keep a constant,
/// dry sound. This is done in order to allow a huge amount of simultaneous sounds on mobile devices (otherwise
/// only 16 simultaneous simultaneous sounds can be played).
/// Faked 3D sounds are generally suited to long distance sounds.
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Created lazily by Instance() from a prefab. Every other member assumes Setup has already
    /// run.
    /// </summary>
    private static AudioManager instance = null;

    #region Clips
    /// Helper class for adding named clips as SerializedFields
    [System.Serializable]
    public class namedClip
    {
        public string name;
        public AudioClip clip;
    }
    public List<namedClip> namedClips = new List<namedClip>();

    // clip storage
    Dictionary<string,AudioClip> findClips; // for clips  setup by clip name
    #endregion

    // 2D audio sources
    #region 2D
    const int maxSources2D = 16;
    AudioSource[] sourcePool2D;
    int currentSource2D;
    #endregion

    // 3D audio sources
    #region 3D
    const int maxSources3D = 16;
    AudioSource[] sourcePool3D;
    int currentSource3D;
    AudioListener listener;

    const float fullyAudibleRange3D = 1f;
    const float maxAudibleRange3D = 20f;
    #endregion

    // Audio source for voice-overs
    #region Voice
    AudioSource voiceSource;
    bool fadeVoice;
    #endregion

    // automatically handle music fades between two sources
    #region Music
    float musicVolume = 1f;
    float musicPitch = 1f;
    float fadeInSpeed = 1f;
    float fadeOutSpeed = 1f;
    float fadeOutSpeedWhilePlayingVoice = 1f;
    float musicVolumeFactorWhilePlayingVoice = 0.4f;
    AudioSource musicSource;
    AudioSource fadeSource;

    string currentLevel;

	AudioClip savedMusicClip;

	bool applicationPaused; // is the game paused
    bool musicPlayingBeforeAppPause;
    #endregion



    // volume settings
    #region Volume
    float globalSoundVolume = 1f;			// global volume for sound effects (after power conversion) - only needs recalculating when setting volume manually
	float globalMusicVolume = 1f;			// global volume for music (after power conversion) - only needs recalculating when setting volume manually
	float globalVoiceVolume = 1f;			// global volume for voice overs (after power conversion) - only needs recalculating when setting volume manually

    float _userSoundVolume = 1f;            // chosen volume for sound effects (before power conversion)
    public float userSoundVolume            // chosen volume for sound effects (before power conversion)
	{
		get { return _userSoundVolume;}
		set 
		{
			_userSoundVolume = Mathf.Clamp01 (value);
			// The stored user value is linear, but the applied gain is its cube. For example, a
			// user setting of 0.5 plays at 0.125.
			globalSoundVolume = Mathf.Pow (_userSoundVolume, 3);
			// The value is persisted on every set. Setup reads it back with a default of 1.
			PlayerPrefs.SetFloat ("GlobalSoundVolume", _userSoundVolume);
		}
	}

    float _userMusicVolume = 1f;			      // chosen volume for music (before power conversion)
    public float userMusicVolume            // chosen volume for music (before power conversion)
	{
		get { return _userMusicVolume;}
		set 
		{
			_userMusicVolume = Mathf.Clamp01 (value);
			globalMusicVolume = Mathf.Pow (_userMusicVolume, 3);
			PlayerPrefs.SetFloat ("GlobalMusicVolume", _userMusicVolume);
			// Reapplies the current music level so the new global factor takes effect immediately.
			SetMusicVolume(musicVolume);
		}
	}

    float _userVoiceVolume = 1f;                // chosen volume for voice overs (before power conversion)
	public float userVoiceVolume
	{
		get { return _userVoiceVolume;}
		set 
		{
			_userVoiceVolume = Mathf.Clamp01 (value);
			globalVoiceVolume = Mathf.Pow (_userVoiceVolume, 3);
			PlayerPrefs.SetFloat ("GlobalVoiceVolume", _userVoiceVolume);
		}
	}
	#endregion


	/*===========================
	* - Instance
	*==========================*/
	/// The singleton instance. need to manually access this to get references to AudioManager functionality
	public static AudioManager Instance ()
	{
		if (instance == null)
		{
			// create the Audio Manager from the prefab
			GameObject am = Instantiate (Resources.Load("Prefabs/cfg_audioManager")) as GameObject;
			instance = am.GetComponent<AudioManager>();
            // Setup creates the pools and sources, so it must run before any play call.
            instance.Setup();
        }
		return instance;
	}

	public void Setup (){
		// preserve across scenes
		DontDestroyOnLoad(gameObject);
		
		// initialise dictionaries
		findClips = new Dictionary<string, AudioClip> ();
		
		
		sourcePool2D = new AudioSource[maxSources2D];
		for (int i=0; i<maxSources2D; ++i)
		{
			sourcePool2D[i] = gameObject.AddComponent<AudioSource>();
			// The 2D sources live on the manager object itself, since their position never
			// matters.
			sourcePool2D[i].spatialBlend = 0f; // force 2D
		}
		currentSource2D = 0;
		
		
		sourcePool3D = new AudioSource[maxSources3D];
		for (int i=0; i<maxSources3D; ++i)
		{
			// Each 3D source gets its own child object because Play3D moves it to the sound's
			// origin.
			GameObject go = new GameObject("3D AudioSource");
			go.transform.parent = transform;
			sourcePool3D[i] = Add3DSource(go);
		}
		
		
		
		musicSource = gameObject.AddComponent<AudioSource>();
		fadeSource = gameObject.AddComponent<AudioSource>();
		voiceSource = gameObject.AddComponent<AudioSource>();
		
		musicSource.bypassReverbZones = true;
		musicSource.bypassListenerEffects = true;
		musicSource.bypassEffects = true;
		
		voiceSource.bypassReverbZones = true;
		voiceSource.bypassListenerEffects = true;
		voiceSource.bypassEffects = true;
		
		// StopMusic swaps the two music sources, so the fade source plays music next.
		fadeSource.bypassReverbZones = true;
		fadeSource.bypassListenerEffects = true;
		fadeSource.bypassEffects = true;
		
		
		// Automatically register any named clips defined in serialized fields
		foreach(var clip in namedClips)
		{
			RegisterClip(clip.name, clip.clip);
		}
		namedClips.Clear ();
		// After this, Setup must not run again, because the foreach above would then iterate a
		// null list.
		namedClips = null; // no longer required
		
		// load user volume settings
		userSoundVolume = PlayerPrefs.GetFloat("GlobalSoundVolume", 1f);
		userMusicVolume = PlayerPrefs.GetFloat("GlobalMusicVolume", 1f);
		userVoiceVolume = PlayerPrefs.GetFloat("GlobalVoiceVolume", 1f);
		
		// set music volume and pitch according to serilaised settings
		SetMusicVolume(musicVolume);
		SetMusicPitch(musicPitch);
		
		// Find the AudioListener for this scene
		FindAudioListener();
	}



	public void FindAudioListener ()
	{
		AudioListener[] listeners = FindObjectsOfType<AudioListener>();
		// If several listeners are active, the last one found wins. If none is active, the
		// previous reference is kept.
		foreach (AudioListener l in listeners)
		{
			if (l.isActiveAndEnabled)
			{
				listener = l;
			}
		}
	}

	public AudioSource Add3DSource (GameObject go)
	{
		AudioSource src = go.AddComponent<AudioSource>();
		src.playOnAwake = false;
		src.spatialBlend = 1f; // force 3D
		src.rolloffMode = AudioRolloffMode.Linear;
		src.minDistance = fullyAudibleRange3D;
		src.maxDistance = maxAudibleRange3D;
		return src;
	}

	#region Get Audio Sources 

	/*===========================
	* - RegisterClip
	*==========================*/
	/// Register a clip against a string name. Duplicate names are allowed and will overwrite existing entries.
	public void RegisterClip (string name, AudioClip clip)
	{
        // The indexer overwrites silently, so the last registration under a name wins.
        findClips[name] = clip;
	}

	/*===========================
	* - FindClip
	*==========================*/
	/// Attempts to find the requested clip by the supplied name.
	/// Returns true if the clip could be found, false otherwise.
	public bool FindClip (string clipName, out AudioClip clip)
	{
		findClips.TryGetValue(clipName, out clip);
		
		// Also returns false for a name that was registered with a null clip.
		if (clip == null)
		{
			Debug.LogWarning("AudioManager could not find a named clip called '" + clipName + "'.");
			return false;
		}
		
		return true;
	}

    #endregion

    #region 2D Sounds

	/*===========================
	* - Play2D
	*==========================*/
	/// Play a 2D sound effect (these sounds will not feel spacial).
	/// You must supply a clip name registered with RegisterClip(). You can set a volume and pitch between.
	public void Play2D (string clipName, float volume=1f, float pitch=1f)
	{
		AudioClip clip;
		if (FindClip(clipName, out clip))
		{
			Play2D (clip, volume, pitch);
		}
	}
	
	/*===========================
	* - Play2D
	*==========================*/
	/// Play a 2D sound effect (these sounds will not feel spacial).
	/// You must supply a clip reference. You can set a volume and pitch between.
	public void Play2D (AudioClip clip, float volume=1f, float pitch=1f)
	{
		// find next source in pool
		AudioSource src = sourcePool2D[currentSource2D];
		// The slots are used round-robin. The seventeenth call reuses the first slot and cuts off
		// whatever it is still playing.
		currentSource2D = (currentSource2D+1)%maxSources2D;
		
		// stop in case the sound was still playing
		if (src.isPlaying) src.Stop();
		
		// Setup properties
		src.clip = clip;
		// Volume is applied once at play time, so changing userSoundVolume does not affect sounds
		// already playing.
		src.volume = volume*globalSoundVolume;
		src.pitch = pitch;
		
		// play the effect
		src.Play();
	}

	#endregion

	#region 3D Sounds

	public void Play3D (string clipName, Vector3 origin, float volume=1f, float pitch=1f)
	{
		AudioClip clip;
		if (FindClip(clipName, out clip))
		{
			Play3D (clip, origin, volume, pitch);
		}
	}
	
	/*===========================
	* - Play3D
	*==========================*/
	/// Play a 3D sound effect (these sounds will simulate distance from the sound then "fall off" the further away
	/// from the sound the listener becomes).
	/// You must supply a clip reference. You can set a volume and pitch between.
	public void Play3D (AudioClip clip, Vector3 origin, float volume=1f, float pitch=1f)
	{
		// if there is no 3D specific audiolistener, then just assume 0f, 0f, 0f (screen center)
		Vector3 listenerPosition = listener==null ? new Vector3(0.0f,0.0f,0.0f) : listener.transform.position;
		
		// find if this 3D sound is within the maximum audible range (those that are outside the range are simply dismissed)
		float newSoundDistance = Vector3.Distance(listenerPosition, origin);
		// Sounds more than 20 units from the listener are dropped without using a pool slot.
		if (newSoundDistance > maxAudibleRange3D)
		{
			return;
		}
		
		
		// find next source in pool
		AudioSource src = GetAvailableSource3D(listenerPosition, newSoundDistance);
		if (src == null)
		{
			return;
		}
		
		
		// Setup properties
		src.transform.position = origin;
		src.clip = clip;
		src.volume = volume*globalSoundVolume;
		src.pitch = pitch;
		src.dopplerLevel = 0f; // stop it feeling like "2.5" dimensions
		
		
		// play the effect
		src.Play();
	}

	/// <summary>
	/// The first pass returns the next idle source, continuing the round-robin. If all sources are
	/// busy, the source furthest from the listener is evicted, but only if the new sound is
	/// strictly closer. Otherwise null is returned and the caller plays nothing.
	/// </summary>
	public AudioSource GetAvailableSource3D (Vector3 listenerPosition, float newSoundDistance)
	{
		// first, try and return one not playing
		for (int i=0; i<maxSources3D; ++i)
		{
			// find next source in pool
			AudioSource src = sourcePool3D[currentSource3D];
			currentSource3D = (currentSource3D+1)%maxSources3D;
			
			if (!src.isPlaying)
			{
				return src;
			}
		}
		
		
		// couldn't find one to reuse, let's find the one with the largest distance to the listener
		int currentFurthest = 0;
		// Starting at -1 lets even a source at distance 0 become the candidate. Distance is
		// measured from each source's last play origin.
		float currentFurthestDistance = -1f;
		
		// cycle all sources in the pool
		for (int i=0; i<maxSources3D; ++i)
		{
			AudioSource src = sourcePool3D[i];
			float dist = Vector3.Distance(listenerPosition, src.transform.position);
			
			if (dist > currentFurthestDistance)
			{
				currentFurthestDistance = dist;
				// After an eviction, the round-robin restarts just past the reused slot.
				currentFurthest = i;
			}
		}
		
		
		// if new sound is closer than the furthest
		if (newSoundDistance < currentFurthestDistance)
		{
			// stop the sound
			sourcePool3D[currentFurthest].Stop();
			// start the loop at the new sound
			currentSource3D = (currentFurthest+1)%maxSources3D;
			// use the new sound
			return sourcePool3D[currentFurthest];
		}
		
		
		// Otherwise, we don't want to play this sound, since the others are closer.
		return null;
	}

	#endregion
	
	#region Call By-Stream
	/* Stream can be used to later stop or manipulate an audio source from an arbitrary class. */

	public void Play (AudioSource src, float volume=1f, float pitch=1f, bool loop=false)
	{
		if (src == null || src.clip == null)
		{
			return;
		}
		
		src.volume = volume*globalSoundVolume;
		src.pitch = pitch;
		src.loop = loop;
		
		// don't reset playback on the source
		if (!src.isPlaying)
		{
			// A source that is already playing only has its volume, pitch and loop updated; it is
			// not restarted.
			src.Play();
		}
	}

	#endregion
	
	#region Stop
	
	/*===========================
	* - StopSounds
	*==========================*/
	/// Stop 2D and 3D sounds
	public void StopSounds ()
	{
		// stop 2D sounds
		for (int i=0; i<maxSources2D; ++i)
		{
			sourcePool2D[i].Stop();
		}
		
		// stop 3D sounds
		for (int i=0; i<maxSources3D; ++i)
		{
			sourcePool3D[i].Stop();
		}
	}
	
	#endregion
	
    #region Music
	/*===========================
	* - PlayMusic
	*==========================*/
	/// Given a music clip reference, plays the sound on the music source.
	/// The fadeDuration and loop fields are optional. Fading the music volume will always use the
	/// currently set volume set to SetMusicVolume, rather than a parameter for this function.
	/// You might has a way to play music via clip name. We don't has this function to minimalize overhead.
	public void PlayMusic (AudioClip inClip, float fadeDuration=0f, bool loop=false)
	{
		// The target volume is captured before being zeroed, so the fade below starts from
		// silence. For example, a target of 1 with a 2 s fade gives a speed of 0.5 per second.
		// With no fade, the volume is set at once.
		float desiredVolume = musicVolume;
		musicSource.Stop();
		musicSource.clip = inClip;
		musicSource.loop = loop;
		musicSource.pitch = musicPitch;
		musicSource.volume = 0f;
		musicVolume = 0f;
		SetMusicVolume(desiredVolume, fadeDuration);
		musicSource.Play();	
	}
	
	/*===========================
	* - StopMusic
	*==========================*/
	/// Stops the music if there is any playing.
	/// The fadeDuration field is optional.
	public void StopMusic (float fadeDuration=0f)
	{
		// Any clip still fading out is discarded first.
		UnsetClip(fadeSource);
		// After the swap, the playing music becomes fadeSource and fades out in Update. The
		// emptied old fade source becomes the new musicSource.
		Utilities.Swap(ref musicSource, ref fadeSource);
		if (fadeDuration > 0f)
		{
			// Fades from the current volume to zero over the duration. For example, 0.8 over 2 s
			// is 0.4 per second.
			fadeOutSpeed = fadeSource.volume/fadeDuration;
		}
		else
		{
			UnsetClip(fadeSource);
		}
	}
    #endregion

	#region Voice
	/*===========================
	* - PlayVoice
	*==========================*/
	/// Given a voice clip reference, plays the sound on the voice source.
	/// You can optionally provide volume and pitch.
	public void PlayVoice (AudioClip clip, float volume=1f, float pitch=1f)
	{
		// stop interrupting warning, for now
		fadeVoice = false;
		
		// stop in case the sound was still playing
		if (voiceSource.isPlaying) voiceSource.Stop();
		
		// Setup properties
		voiceSource.clip = clip;
		// Voice volume is fixed at play time. PlayVoice also clears any pending voice fade, so the
		// new clip plays at full volume.
		voiceSource.volume = volume*globalVoiceVolume;
		voiceSource.pitch = pitch;
		
		// play the effect
		voiceSource.Play();
	}
	
	/*===========================
	* - StopVoice
	*==========================*/
	/// Stop voice immediately.
	public void StopVoice ()
	{
		voiceSource.Stop();
	}
	
	/*===========================
	* - FadeOutVoice
	*==========================*/
	/// Starts fading out the voice source.
	public void FadeOutVoice ()
	{
		fadeVoice = true;
	}
	
	/*===========================
	* - PauseVoice
	*==========================*/
	/// Pause voice playback.
	public void PauseVoice ()
	{
		voiceSource.Pause();
	}
	
	/*===========================
	* - ResumeVoice
	*==========================*/
	/// Resume voice playback.
	public void ResumeVoice ()
	{
		voiceSource.UnPause();
	}
	#endregion
	
	/*===========================
	* - Fake3DVolume
	*==========================*/
	/// Experimental function for faking 3D sounds by just using the falloff curves.
	/// This is cheaper than using Unity's built-in 3D sounds.
	/// You can optionally add minimum and maximum sound ranges.
	public float Fake3DVolume (float distance, Vector2 audibleRange, float maxVolume)
	{
		// Linear falloff between the range bounds: full volume at or below x, silence at or beyond
		// y. For example, with a range of (1,20) and a distance of 10.5, it returns maxVolume
		// times 0.5 times the global volume.
		float falloff = Mathf.Clamp((distance - audibleRange.x) / (audibleRange.y - audibleRange.x), 0f, 1f);
		return maxVolume * (1f - falloff) * globalSoundVolume;
	}
	
	public float AdjustSoundVolume (float volume)
	{
		return volume*globalSoundVolume;
	}
	
	public float AdjustMusicVolume (float volume)
	{
		return volume*globalMusicVolume;
	}
	
	/*===========================
	* - SetMusicPitch
	*==========================*/
	/// Set the pitch of the music. If we eventually support faded music, that should feed in to the fading system, not just be a direct set.
	public void SetMusicPitch (float pitch)
	{
		musicPitch = pitch;
		musicSource.pitch = pitch;
	}
	
	/*===========================
	* - GetMusicPitch
	*==========================*/
	/// Get the pitch of the music. Useful for changing pitch temporarily and setting the original pitch back at a later stage.
	public float GetMusicPitch ()
	{
		return musicPitch;
	}

	/*===========================
	* - Save Music
	*==========================*/
	/// Record the last played backround music for resume of last music
	public void SaveMusic ()
	{
		// Only the clip is recorded, not the playback position.
		savedMusicClip = musicSource.clip;
	}
	
	public AudioClip GetSavedMusic ()
	{
		return savedMusicClip;
	}
	#region PauseCheck and Music Status


	/*===========================
	* - OnApplicationPause
	*==========================*/
	/// Called when pausing the game
	void OnApplicationPause(bool pauseStatus)
	{
		applicationPaused = pauseStatus;
	}
	
	public bool IsMusicPlaying (AudioClip clip=null)
	{
		// While the application is paused, this returns the value cached on the last unpaused call
		// rather than querying the source.
		if (!applicationPaused) // if we're unpaused
		{
			// it's playing if it's not fading and we're asking if it's playing in general or if the current clip is playing
			musicPlayingBeforeAppPause = musicSource.isPlaying && (clip==null || musicSource.clip==clip);
		}
		return musicPlayingBeforeAppPause;
	}

	// Is the audio source (inAudioSource) the same as the source for the music?
	public bool IsMusicAudioSource (AudioSource inAudioSource)
	{
		if (inAudioSource == musicSource)
		{
			return true;
		}
		return false;
	}

	/*===========================
	* - GetMusicTimeLeft
	*==========================*/
	/// The remaining time from the current position of a Unity audioclip
	public float GetMusicTimeLeft ()
	{
		if (IsMusicPlaying(null))
		{
			// Remaining seconds are computed from samples. For example, a 120 s clip at 44100 Hz
			// with 441000 samples played has 110 s left.
			return musicSource.clip.length-((float)musicSource.timeSamples/musicSource.clip.frequency);
		}
		return 0;
	}

	/*===========================
	* - GetMusictime
	*==========================*/
	/// The current time, in seconds, from the current position of a Unity audioclip
	public float GetMusicTime ()
	{
		if (IsMusicPlaying(null))
		{
			return musicSource.time;
		}
		return 0;
	}

	/*===========================
	* - GetMusicClip
	*==========================*/
	/// The current Unity audio clip on the AudioManager's music source
	public AudioClip GetMusicClip ()
	{
		return musicSource.clip;
	}
	/*===========================
	* - SetMusicTime
	*==========================*/
	/// Set the current time, in seconds, position of a Unity audioclip
	public void SetMusicTime (float inTime)
	{
		if (IsMusicPlaying(null))
		{
			musicSource.time = inTime;
		}
	}


	#endregion
			
	#region Music Fade & Update

	/*===========================
	* - SetMusicVolume
	*==========================*/
	/// Given a new music volume, sets the music source to match.
	/// The volume fade is optional. If there is a fade, the fade source will start fading out, and the
	/// music source will fade it.
	public void SetMusicVolume (float volume, float fadeDuration=0f)
	{
		if (fadeDuration > 0f)
		{
			// The speed is the volume distance divided by the duration. For example, going from
			// 0.2 to 1 over 4 s gives 0.2 per second.
			fadeInSpeed = Mathf.Abs(volume-musicVolume)/fadeDuration;
		}
		else
		{
			// Without a fade, the volume is applied immediately; with a fade, Update ramps toward
			// musicVolume.
			musicSource.volume = volume*globalMusicVolume;
		}
		musicVolume = volume;
	}
	
	/*===========================
	* - Update
	*==========================*/
	public void Update ()
	{
		// check listener still valid
		if (listener == null || !listener.isActiveAndEnabled)
		{
			// Re-finds the listener when the current one is destroyed or disabled, for example
			// after a scene load.
			FindAudioListener();
		}
	
		// music main source volume threshold	(stopped it spamming towards really small decimal places) .001 didn't pass Mathf.Approximately
		if (!Mathf.Approximately(musicSource.volume, musicVolume*globalMusicVolume) && !voiceSource.isPlaying)
		{
			// With no voice playing, music ramps to its full level at fadeInSpeed.
			musicSource.volume = Mathf.MoveTowards(musicSource.volume, musicVolume*globalMusicVolume, fadeInSpeed*Time.deltaTime);
		}
		else if (!Mathf.Approximately(musicSource.volume, musicVolume*globalMusicVolume*musicVolumeFactorWhilePlayingVoice) && voiceSource.isPlaying)
		{
			// While a voice plays, music is ducked to 40% of its level. For example, a level of 1
			// targets 0.4.
			musicSource.volume = Mathf.MoveTowards(musicSource.volume, musicVolume*globalMusicVolume*musicVolumeFactorWhilePlayingVoice, fadeOutSpeedWhilePlayingVoice*Time.deltaTime);
		}
		
		// music fade source volume threshold
		if (fadeSource.volume > 0f)
		{
			fadeSource.volume = Mathf.MoveTowards(fadeSource.volume, 0f, fadeOutSpeed*Time.deltaTime);
		}
		else if (fadeSource.isPlaying)
		{
			// Once faded to zero, the fade source is stopped and its clip released.
			UnsetClip (fadeSource);
		}
		
		// voice fade
		if (fadeVoice)
		{
			// The voice fade steps 0.01 per frame, so it depends on frame rate. From full volume
			// it takes 100 frames.
			voiceSource.volume = Mathf.MoveTowards(voiceSource.volume, 0f, 0.01f);
			// A silent voice is stopped, so the music is no longer ducked for it.
			if (voiceSource.volume <= 0f)
			{
				voiceSource.Stop();
				fadeVoice = false;
			}
		}
	}

    #endregion
		
	#region Sound Loading
	
	/*===========================
	* - LoadClip
	*==========================*/
	/// Given a resource path, tries loading a clip via Resources.Load<AudioClip>.
	/// Returns the clip reference if found, or null if not found.
	public AudioClip LoadClip (string path)
	{
		AudioClip clip = Resources.Load<AudioClip>(path);
		if (!clip)
		{
			Debug.LogWarning("AudioManager failed to load a clip from path '" + path + "'.");
		}
		
		return clip;
	}
	
	#endregion
	
	#region Shortcuts
    /*===========================
	 * - UnsetClip
	*==========================*/
	/// Safely unset the clip on the given source.

	void UnsetClip (AudioSource src)
	{		
		// Playback is stopped before the clip is cleared.
		src.Stop();
		src.clip = null;
	}
	#endregion
}
