/*
 * Plays an animation and an optional sound the first time a StoryPlayer enters this trigger. After
 * a quiet period it switches to a screensaver animation, and on later entries it goes back to an
 * idle animation.
 */
using UnityEngine;

public class AnimateOnEnter : MonoBehaviour
{
    public float screenSaverTime = 15;
    public AnimationClip animationState;
    public AnimationClip screensaverState;
    public AnimationClip idleState;
    private Animator myAnimator;
    private bool afterScreensaver;
    private AudioSource myAudio;
    public string audioClipName;
    private float startTime = -1;
    private bool firstTime = true;
    private void Start()
    {
        myAnimator = GetComponent<Animator>();
        myAudio = GetComponent<AudioSource>();
        // The animator stays off until the first StoryPlayer entry, so nothing plays before then
        // and the countdown in Update cannot fire.
        myAnimator.enabled = false;
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.GetComponent<StoryPlayer>() != null)
        {
            if (firstTime)
            {
                // The clip found by name is put on the AudioSource before it plays.
                if(audioClipName != string.Empty)
                {
                    AudioClip a;
                    AudioManager.Instance().FindClip(audioClipName, out a);
                    myAudio.clip = a;
                    AudioManager.Instance().Play(myAudio, 1, 1, false);
                }
                myAnimator.enabled = true;
                myAnimator.Play(animationState.name);
                firstTime = false;
            }
            if (afterScreensaver)
            {
                myAnimator.Play(idleState.name);
            }
        }
        // Every trigger entry restarts the countdown, whatever collider entered.
        startTime = Time.time;
    }

    private void Update()
    {
        // A startTime of -1 means no countdown is running; it fires only once the animator is on.
        if(startTime != -1 && myAnimator.enabled)
        {
            // With the default 15 seconds, an entry at time 100 switches to the screensaver just
            // after 115. Resetting startTime stops it from firing again until the next entry.
            if (startTime + screenSaverTime < Time.time)
            {
                startTime = -1;
                myAnimator.Play(screensaverState.name);
                afterScreensaver = true;
            }
        }
    }
}
