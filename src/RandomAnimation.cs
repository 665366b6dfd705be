using UnityEngine;

public class RandomAnimation : MonoBehaviour
{
    private Animator anim;
    private int lastRnd = 1;
    private bool finishedEvent;
    public string returnState = string.Empty;

    public float minWait = 2.0f;
    public float maxWait = 5.0f;
    public string RandomBaseName;
    public int RandomCount = 0;

    private float blinkTimer = 0.0f;
    /// <summary>
    /// Both waits start at zero, so the first step already tries a blink and a random clip.
    /// </summary>
    private float blinkWait = 0.0f;
    private float randAnimTimer = 0.0f;
    private float randAnimWait = 0.0f;

	// Use this for initialization
	void Start ()
    {
        anim = GetComponent<Animator>();
	}
	
	// Called on each fixed physics step
	void FixedUpdate ()
    {
        blinkTimer += Time.deltaTime;
        randAnimTimer += Time.deltaTime;

        // Handle the blinking animation
        if(blinkTimer > blinkWait)
        {
            // Perform a check to see if we should blink alternately
            if (anim.GetBool("Blink") && !anim.IsInTransition(0))
            {
                if (anim.GetBool("AltBlink"))
                    anim.Play("Face.Blink2");
                else
                    anim.Play("Face.Blink");
            }

            // Reset the blinking timer
            blinkTimer = 0.0f;
            blinkWait = Random.Range(2.0f, 8.0f);
        }

        // Handle Random Animations
        if(randAnimTimer > randAnimWait)
        {
            // Check to see if we're at the base state for randomization
            AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
            // A trigger reads true until the Animator consumes it, so no new clip is picked while
            // the last one is pending.
            if (info.IsName(RandomBaseName) && RandomCount > 0 && anim.GetBool("Rnd" + lastRnd) == false)
            {
                // Perform a random animation
                int rnd = (int)Mathf.Round(Random.Range(1.0f, RandomCount));
                // Rounding a float in [1, RandomCount] halves the odds of the ends: with
                // RandomCount 3, Rnd1 and Rnd3 get 25% each and Rnd2 gets 50%.
                anim.SetTrigger("Rnd" + rnd);
                lastRnd = rnd;
            }

            // Reset the random timer and wait
            randAnimTimer = 0.0f;
            randAnimWait = Random.Range(minWait, maxWait);
        }
    }

    void DeactivateBlink()
    {
        anim.SetBool("Blink", false);
    }

    void ActivateBlink()
    {
        anim.SetBool("Blink", true);
    }

    void ActivateAltBlink()
    {
        anim.SetBool("AltBlink", true);
    }

    void DeactivateAltBlink()
    {
        anim.SetBool("AltBlink", false);
    }

    void CloseEyes(int closed)
    {
        // Closing turns blinking off so a blink cannot reopen the eyes; other values do nothing.
        if(closed == 0)
        {
            anim.SetBool("Blink", true);
            anim.Play("EyesOpen");
        }
        else if (closed == 1)
        {
            anim.SetBool("Blink", false);
            anim.Play("EyesClosed");
        }
    }

    void FinishEvent()
    {
        finishedEvent = true;
    }

    void OnEnable()
    {
        // On first enable OnEnable runs before Start, so anim is still null and nothing replays.
        if (anim != null)
        {
            // Once FinishEvent has run, re-enabling never replays returnState.
            if (returnState != string.Empty && !finishedEvent)
                anim.Play(returnState);
        }
    }
}
