using UnityEngine;

/// <summary>
/// Plays the clips on the AudioSources if inside of a trigger.
/// 
/// On enter is only played once on trigger enter, onStay anytime that the object is in the trigger and onExit once, when the object exits.
/// </summary>
public class PlayAudioOnTrigger : PlayOnTrigger
{
    /// <summary>
    /// This Audio Sources plus on tag SFX if not already present, so the music code has no influence on this volume.
    /// </summary>
    [Tooltip("Name of the clip on trigger enter")]
    [Divider(2, 3, 3)]
	public AudioSource onEnter;
    /// <summary>
    /// This Audio Sources plus on tag SFX if not already present, so the music code has no influence on this volume.
    /// </summary>
    [Tooltip("Name of the clip while in trigger")]
    public AudioSource onStay;
    /// <summary>
    /// This Audio Sources plus on tag SFX if not already present, so the music code has no influence on this volume.
    /// </summary>
    [Tooltip("Name of the clip on trigger exit")]
    public AudioSource onExit;

    public bool playOnExitAtStart = false;

    /// <summary>
    /// Adds an SFXVolumeControl to each audio source that lacks one and stops them.
    /// Optionally starts the exit clip right away.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        //OnEnter
        if (onEnter != null)
        {
            // The tag that excludes music only takes effect if an SFXVolumeControl is present, so
            // one is added to any source that does not have one yet.
            bool hasSFXVolume = onEnter.GetComponent<SFXVolumeControl>() ? true : false;
            if (!hasSFXVolume) onEnter.gameObject.AddComponent<SFXVolumeControl>();
            onEnter.Stop();
        }

        //OnStay
        if (onStay != null)
        {
            bool hasSFXVolume = onStay.GetComponent<SFXVolumeControl>() ? true : false;
            if (!hasSFXVolume) onStay.gameObject.AddComponent<SFXVolumeControl>();
            onStay.Stop();
        }

        //OnExit
        if (onExit != null)
        {
            bool hasSFXVolume = onExit.GetComponent<SFXVolumeControl>() ? true : false;
            if (!hasSFXVolume) onExit.gameObject.AddComponent<SFXVolumeControl>();
            onExit.Stop();

            // The exit clip can start at load, so the sound for "outside" plays before the player
            // ever enters.
            if(playOnExitAtStart)
            {
                onExit.Play();
            }
        }
    }

    /// <summary>
    /// Stops the sounds on: OnEnter, OnStay, OnExit.
    /// </summary>
    private void StopAll()
    {
        if (onEnter != null)
            onEnter.Stop();

        if (onStay != null)
            onStay.Stop();

        if (onExit != null)
            onExit.Stop();
    }

    #region Overrides

    protected override void OnEnter(Collider2D other)
    {
        // Stopping everything first keeps overlapping clips from enter, stay and exit from
        // sounding together.
        StopAll();
        if (onEnter == null)
            return;

        onEnter.Play();
    }

    protected override void OnStay(Collider2D other)
    {
        if (onStay == null)
            return;

        // This runs every physics step while inside. Calling Play again on an AudioSource restarts
        // its clip, so it is started only when it is not already playing.
        if (!onStay.isPlaying)
            onStay.Play();
    }

    protected override void OnExit(Collider2D other)
    {
        StopAll();
        if (onExit == null)
            return;

        onExit.Play();
    }

    #endregion
}
