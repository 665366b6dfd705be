/*
 * Shows a load-progress slider that stays hidden for a short delay, fades its CanvasGroup in, then
 * fades out once progress reaches 1. Start arms the fade-in, Update runs both fades on unscaled
 * time so they still advance when timeScale is zero, and ProgressUpdate sets the slider and
 * requests the fade-out. The fade-in is checked first, so a fade-out waits until it is done. If
 * the fade-out is requested during the delay, the bar stays invisible for good.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingBar : MonoBehaviour
{
    public Slider slider;
    public float transitionTime = 0.5f;

    public float generalDelay = 0.4f;

    public bool fadeIn;
    public bool fadeOut;

    bool inTransition;
    float time;
    float delayTime;

    bool shouldStayInvisible = false;
    
    CanvasGroup cGroup;

    void Start()
    {
        cGroup = GetComponent<CanvasGroup>();
        slider.normalizedValue = 0;

        fadeIn = true;
        delayTime = Time.unscaledTime;
    }

    void Update()
    {
        // While the delay runs, a fade-out request sets shouldStayInvisible, and every later frame
        // returns here with alpha 0.
        if(Time.unscaledTime < delayTime + generalDelay || shouldStayInvisible)
        {
            if(fadeOut)
            {
                shouldStayInvisible = true;
            }

            cGroup.alpha = 0f;
            return;
        }

        if (fadeIn)
        {
            // The first frame of a fade only records its start time, so alpha begins to change on
            // the next frame.
            if (!inTransition)
            {
                inTransition = true;
                time = Time.unscaledTime;
            }
            else
            {
                if (Time.unscaledTime < time + transitionTime)
                {
                    // Alpha is rounded to hundredths. With transitionTime 0.5 and 0.2 s elapsed,
                    // Remap gives 0.4, which becomes 40 and then 0.4.
                    float value = Mathf.Round(Remap(Time.unscaledTime, time, time + transitionTime, 0, 1) * 100) / 100;
                    cGroup.alpha = value;
                }
                else
                {
                    cGroup.alpha = 1;

                    fadeIn = false;
                    inTransition = false;
                }
            }
        }
        else if (fadeOut)
        {
            if (!inTransition)
            {
                inTransition = true;
                time = Time.unscaledTime;
            }
            else
            {
                if (Time.unscaledTime < time + transitionTime)
                {
                    float value = Mathf.Round(Remap(Time.unscaledTime, time, time + transitionTime, 0, 1) * 100) / 100;
                    // The same ramp is inverted here, so alpha goes from 1 down to 0.
                    cGroup.alpha = 1 - value;
                }
                else
                {
                    cGroup.alpha = 0;

                    fadeOut = false;
                    inTransition = false;
                }
            }
        }
    }

    float Remap(float value, float from1, float to1, float from2, float to2)
    {
        // Remap is only called while transitionTime is above zero, so to1 minus from1 is never
        // zero here.
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    /// <summary>
    /// The scene Loader sends this by name (SendMessage) as a load progresses. A value of 1 or more
    /// starts the fade-out once the fade-in has finished.
    /// </summary>
    void ProgressUpdate(float inProgress)
    {
        slider.normalizedValue = inProgress;
        
        if(inProgress >= 1)
        {
            fadeOut = true;
        }
    }
}
