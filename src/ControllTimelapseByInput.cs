/*
 * Runs a player-controlled timelapse. Start stops any playing music, finds the StoryPlayer's
 * Animator and builds up to three looping music layers. The layers play only when all three clips
 * are set. While the clock is short of hoursUntilEvent hours, holding LeftRight speeds up game
 * time and moves the clock forward, and the layer volumes follow the speed-up and the progress.
 * Once the target is reached, time returns to normal and the event trigger fires on the player's
 * Animator. After eventDelay seconds, FinishEvent switches to the aftermath music and forces the
 * WorkingStandup state.
 */
using UnityEngine;

public class ControllTimelapseByInput : MonoBehaviour
{
    public AnalogClockAnimator clock;
    public int hoursUntilEvent = 24;
    public string eventTriggerName;
    public bool deactivateScriptOnEvent = false;

    public AudioClip musicLayer01;
    public AudioClip musicLayer02;
    public AudioClip musicLayer03;
    public AudioClip aftermathLoop;
    private AudioSource musicSrc01;
    private AudioSource musicSrc02;
    private AudioSource musicSrc03;

    /// <summary>
    /// Seconds of game time between firing the animator trigger and calling FinishEvent, measured
    /// from eventDelayTimeStamp.
    /// </summary>
    float eventDelay = 1.25f;

    StoryPlayer storyPlayer;
    Animator anim;

    float eventDelayTimeStamp;

    bool _doPlayerAnimation = false;
    /// <summary>
    /// Only a false-to-true change fires the trigger and stamps the time, so Update can set true
    /// every frame after the target and the event still fires once.
    /// </summary>
    bool doPlayerAnimation
    {
        get { return _doPlayerAnimation; }
        set { 
            if (value && _doPlayerAnimation != value)
            {
                if (storyPlayer)
                {
                    anim.SetTrigger(eventTriggerName);
                }
                else
                {
                    Debug.Log("Can't Fire Event: No StoryPlayer found.");
                }

                eventDelayTimeStamp = Time.time;
            }

            _doPlayerAnimation = value;
        }
    }

    bool eventFinished = false;

    // Use this for initialization
    void Start()
    {
        if (AudioManager.Instance().IsMusicPlaying(null))
        {
            AudioManager.Instance().StopMusic(2.0f);
        }
        
        if (storyPlayer == null)
        {
            storyPlayer = FindObjectOfType<StoryPlayer>();
        }

        // Anim is used unguarded later, so a StoryPlayer with a child Animator must exist when
        // Start runs.
        anim = storyPlayer.GetComponentInChildren<Animator>();

        if (musicLayer01 != null)
        {
            // Layer 1 starts at full volume and layers 2 and 3 start silent, so at first only the
            // base layer is heard.
            musicSrc01 = gameObject.AddComponent<AudioSource>();
            musicSrc01.clip = musicLayer01;
            musicSrc01.volume = 1;
            musicSrc01.loop = true;
            musicSrc01.Stop();
        }

        if (musicLayer02 != null)
        {
            musicSrc02 = gameObject.AddComponent<AudioSource>();
            musicSrc02.clip = musicLayer02;
            musicSrc02.volume = 0;
            musicSrc02.loop = true;
            musicSrc02.Stop();
        }
        
        if (musicLayer03 != null)
        {
            musicSrc03 = gameObject.AddComponent<AudioSource>();
            musicSrc03.clip = musicLayer03;
            musicSrc03.volume = 0;
            musicSrc03.loop = true;
            musicSrc03.Stop();
        }

        if (musicSrc01 != null && musicSrc02 != null && musicSrc03 != null)
        {
            musicSrc01.Play();
            musicSrc02.Play();
            musicSrc03.Play();
        }
    }


    void Update()
    {
        if (clock.additionalSeconds < hoursUntilEvent*3600)
        {
            if (clock)
            {
                // An axis beyond 0.5 in either direction counts as held, so both left and right
                // drive the timelapse.
                if (InputManager.GetAxis("LeftRight") > 0.5f || InputManager.GetAxis("LeftRight") < -0.5f)
                {
                    Time.timeScale = 16;
                    // Scaling fixedDeltaTime with timeScale keeps physics at 0.02 s of unscaled
                    // time per step, so 16x speed doesn't run 16 times as many physics steps each
                    // frame.
                    Time.fixedDeltaTime = 0.02f * Time.timeScale;
                    // The advance is 20 clock seconds per frame, not per second. With
                    // hoursUntilEvent 24 that is 86400 / 20 = 4320 held frames, about 72 real
                    // seconds at 60 fps.
                    clock.additionalSeconds += 20;
                }
                else
                {
                    Time.timeScale = 1;
                    Time.fixedDeltaTime = 0.02f * Time.timeScale;
                }
            }

            // Progress from 0 to 1. For example, 43200 of 86400 seconds gives 0.5.
            float musicBlend = (float) clock.additionalSeconds/(float) (hoursUntilEvent*3600);
            // The layers play only when all three exist, as in Start.
            if (musicSrc01 != null && musicSrc02 != null && musicSrc03 != null)
            {
                musicSrc01.volume = AudioManager.Instance().AdjustMusicVolume(1);
                // With timeScale 16 this is (16 - 1) / 15 = 1, and with timeScale 1 it is 0, so
                // layer 2 is heard only while input is held.
                musicSrc02.volume = AudioManager.Instance().AdjustMusicVolume((Time.timeScale - 1)/15);
                // The sixth power keeps layer 3 quiet until near the end: at 0.5 progress it is
                // about 0.016, and at 0.9 it is about 0.53.
                musicSrc03.volume = AudioManager.Instance().AdjustMusicVolume(Mathf.Pow(musicBlend, 6));
            }
        }
        else
        {
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f*Time.timeScale;

            doPlayerAnimation = true;
        }

        // eventFinished makes FinishEvent and the state check run only once after the delay has
        // passed.
        if (doPlayerAnimation && !eventFinished)
        {
            if (Time.time - eventDelayTimeStamp >= eventDelay)
            {
                // Fire an event a little ways away from reaching a hour long
                FinishEvent();

                if (! anim.GetCurrentAnimatorStateInfo(0).IsName("WorkingStandup"))
                {
                    anim.Play("WorkingStandup");
                }
            }
        }
    }

    /// <summary>
    /// Disabling this component stops Update. Destroying every AudioSource on the GameObject also
    /// removes the three layer sources that Start added.
    /// </summary>
    void FinishEvent()
    {
        if (deactivateScriptOnEvent)
        {
            GetComponent<ControllTimelapseByInput>().enabled = false;

            foreach (AudioSource src in GetComponents<AudioSource>())
            {
                Destroy(src);
            }
        }

        if (musicSrc01 != null && musicSrc02 != null && musicSrc03 != null)
        {
            musicSrc01.Stop();
            musicSrc02.Stop();
            musicSrc03.Stop();
        }
        // The aftermath loop is handed to the AudioManager, using the same 2.0 value as the music
        // stop in Start.
        AudioManager.Instance().PlayMusic(aftermathLoop, 2.0f, true);

        eventFinished = true;
    }
}
