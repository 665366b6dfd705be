/*
 * Drives the ending once the player enters this trigger and input is turned off. The time scale
 * eases back to 1 and the dead clip starts as music. The stages under stagesContainer then start
 * in order of startTimeStamp as elapsed time passes each stamp. Every stage's UpdateStage runs
 * each frame through the StageUpdate delegate. When the music falls silent, the credits clip
 * plays. OnDisable saves the music position and OnEnable restores it.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

public class Ending : MonoBehaviour
{
    public AudioClip deadClip;
    public float deadClipVolume = 1;
    public AudioClip creditsClip;
    public float creditsClipVolume = 1;
    public GameObject stagesContainer;
    public EndingLightFader lightFader;
    public EndingLightFader lightFaderDark;
    private StoryPlayer player;
    [HideInInspector]
    public System.Action StageUpdate;

    private List<EndingStageData> sortedStages;
    private int currentStage;
    private float currentTime;
    public bool debugSecondPart;

    bool playedCredits;
    bool playedDeadClip;

    float musicPosition;

    private void Awake()
    {
        player = FindObjectOfType<StoryPlayer>();

        List<EndingStageData> stages = new List<EndingStageData>(stagesContainer.GetComponentsInChildren<EndingStageData>());
        // OrderBy keeps the hierarchy order among stages that share a timestamp.
        sortedStages = stages.OrderBy(o => o.startTimeStamp).ToList();

        foreach (EndingStageData stage in sortedStages)
        {
            StageUpdate += stage.UpdateStage;
        }

    }

    private void Update()
    {
        // Input is turned off only by OnTriggerEnter2D, so the ending stays idle until the player
        // enters.
        if (player.useInput) return;

        // sloooowly return from time slow down
        if (Time.timeScale != 1)
        {
            // The scale rises 0.1 per frame, so a scale of 0.2 is back at 1 after eight frames.
            // The physics step is scaled from its 0.02 base so the physics rate follows the time
            // scale.
            Time.timeScale = Mathf.MoveTowards(Time.timeScale, 1, 0.1f);
            if (debugSecondPart) Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f * Time.timeScale;
        }
        // Runs once. While the scale is still below 1, the else branch returns, so no stage starts
        // during the slowdown.
        if (Time.timeScale == 1 && !playedDeadClip)
        {
            if (debugSecondPart)
            {
                // The debug skip jumps the clock past the dead clip and hides the visuals of the
                // stages it skips. The loop below still starts those stages, one per frame.
                currentTime = deadClip.length;
                foreach (EndingStageData stage in sortedStages)
                {
                    if (stage.startTimeStamp < currentTime)
                    {
                        foreach (GameObject o in stage.shatterObjects)
                        {
                            foreach (Renderer r in o.GetComponentsInChildren<Renderer>())
                            {
                                r.enabled = false;
                            }
                        }
                        foreach (GameObject o in stage.triggerObjects)
                        {
                            foreach (Renderer r in o.GetComponentsInChildren<Renderer>())
                            {
                                r.enabled = false;
                            }
                        }
                    }
                }
            }
            else
            {
                if (!AudioManager.Instance().IsMusicPlaying(deadClip))
                {
                    AudioManager.Instance().PlayMusic(deadClip, 0);
                    AudioManager.Instance().SetMusicVolume(deadClipVolume, 0.1f);
                }
            }
            playedDeadClip = true;
        }
        else if (Time.timeScale != 1)
            return;


        // start the stages
        if (currentStage < sortedStages.Count)
        {

            currentTime += Time.deltaTime;
            // At most one stage starts per frame, so stages with equal timestamps start on
            // consecutive frames.
            if (currentTime >= sortedStages[currentStage].startTimeStamp)
            {
                StartStage(currentStage);
                currentStage++;
            }
        }

        // update all stages
        StageUpdate();

        // start credits when deadClip is finished
        if (!AudioManager.Instance().IsMusicPlaying())
        {
            // The first silence only starts the credits. Any later silence also unlocks the
            // credits achievement and opens the menu, and the credits clip plays again.
            if (playedCredits)
            {
                InBetween.Achievements.A11_Credits.Unlock();

                MenuActivator.OpenMenu();
            }

            AudioManager.Instance().PlayMusic(creditsClip, 0);
            AudioManager.Instance().SetMusicVolume(creditsClipVolume, 0);
            playedCredits = true;

            MenuGameEnding.doSpecialEnding = true;
        }
    }

    private void StartStage(int inID)
    {
        // Each stage is given the faders when it starts.
        sortedStages[inID].lightFader = lightFader;
        sortedStages[inID].lightFaderDark = lightFaderDark;
        sortedStages[inID].StartStage();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<StoryPlayer>())
        {
            player.useInput = false;

        }
    }

    private void OnEnable()
    {
        if (!player.useInput)
        {
            // Seeks to the position saved by OnDisable. That value is 0 if nothing was saved.
            AudioManager.Instance().SetMusicTime(musicPosition);
        }
    }

    private void OnDisable()
    {
        if (!player.useInput)
        {
            // Only the ending's own clips are remembered, so music from elsewhere does not
            // overwrite the saved position.
            if (AudioManager.Instance().GetMusicClip() == deadClip || AudioManager.Instance().GetMusicClip() == creditsClip)
            {
                musicPosition = AudioManager.Instance().GetMusicTime();
            }
        }
    }
}
