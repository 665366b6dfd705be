/*
 * Plays the opening sequence. The player puppet shows four looks in turn, frozen on an intro
 * animation state, and each look fades from black to white and back to black. Each new look also
 * widens a permanent shatter hole in a black wall. Update disables input every frame and waits
 * startWait seconds, then alternates FadeIn and FadeOut through the shared colorFader. After the
 * last look it switches to the wheelchair look, toggles the object lists and enters Shatter mode.
 * That mode grows the hole until its radius reaches 25, then enables input and destroys the wall
 * and this component.
 */
using UnityEngine;
using System.Collections.Generic;

public class Beginning : MonoBehaviour 
{
    private enum FadeMode
    {
        FadeIn,
        FadeOut,

        Shatter
    }

    public List<GameObject> enableObjects = new List<GameObject>();
    public List<GameObject> disableObjects = new List<GameObject>();

    public Transform blackWall;
    public Transform playerStartPosition;
    public Transform shatterizerPosition;
    private Shatterizer shatterizer;
    float shatterRadiusIncrease = 2f;

    StoryPlayerGFX storyPlayerGFX;
    
    float startWaitTimer;
    float fadeOutTimer;
    float fadeInTimer;

    float waitForFadeOut;

    int currentGFXID;

    FadeMode fadeMode;

    #region GFX enums
    /// <summary>
    /// Looks are shown in this order, so the states play from Intro04 down to Intro01.
    /// </summary>
    StoryPlayerGFX.GFXID[] gfxIDs = new StoryPlayerGFX.GFXID[]
    {
        StoryPlayerGFX.GFXID.Depression,
        StoryPlayerGFX.GFXID.Bargaining,
        StoryPlayerGFX.GFXID.Anger,
        StoryPlayerGFX.GFXID.Denial
    };

    Dictionary<StoryPlayerGFX.GFXID, string> animationStates = new Dictionary<StoryPlayerGFX.GFXID, string>()
    {
        {StoryPlayerGFX.GFXID.Denial, "Intro01"},
        {StoryPlayerGFX.GFXID.Anger, "Intro02"},
        {StoryPlayerGFX.GFXID.Bargaining, "Intro03"},
        {StoryPlayerGFX.GFXID.Depression, "Intro04"},
    };
    #endregion

    
    float startWait = 2f;
    float waitForFadeIn = 0.05f;
    float fadeSpeed = 0.05f;
    float colorFader;

    Color currentPlayerColor = Color.white;

    Renderer[] renderers;

    void Start()
    {
        storyPlayerGFX = FindObjectOfType<StoryPlayer>().GetComponent<StoryPlayerGFX>();

        // prepare gfxes
        foreach (StoryPlayerGFX.GFXID id in gfxIDs) storyPlayerGFX.ForcePrepareGFX(id);

        // The first look starts fully black because ChangeGFX tints it, and colorFader starts at 0
        // to match.
        ChangeGFX(gfxIDs[0]);

        foreach (GameObject g in enableObjects) g.SetActive(false);

        // Radius 0 hides the shatter until the first heartbeat after startWait adds
        // shatterRadiusIncrease.
        shatterizer = Shatterizer.New(Shatterizer.ShatterMode.Permanent);
        shatterizer.radius = 0;
        shatterizer.strength = 0.1f;
        shatterizer.rotationFactor = 0f;
        shatterizer.origin = shatterizerPosition.position;
        shatterizer.alphaFalloffFactor = 0f;
        shatterizer.AddObject(blackWall.gameObject);
        shatterizer.Run();

        AudioManager.Instance().Play2D("introBackground", 0.75f, 1.0f);
    }

    void SetPuppetSorting(SetSorting.SortingLayers layer)
    {
        // Each object carrying Puppet2D_SortingLayer must also have a Renderer. The layer is
        // chosen by the enum's name string.
        Puppet2D_SortingLayer[] layers = storyPlayerGFX.GetComponentsInChildren<Puppet2D_SortingLayer>();
        foreach (Puppet2D_SortingLayer l in layers)
        {
            l.transform.GetComponent<Renderer>().sortingLayerName = layer.ToString();
        }
    }

    void CacheRenderers()
    {
        // Renderers are collected again after every look change, so the fades tint whatever
        // renderers the current look has.
        renderers = storyPlayerGFX.GetComponentsInChildren<Renderer>();
    }

    void ChangeGFX(StoryPlayerGFX.GFXID id)
    {
        storyPlayerGFX.ChangeGFX(id);
        // Speed 0 holds the animator on the start of the played state, giving a still pose for
        // each look.
        storyPlayerGFX.animator.speed = 0f;
        storyPlayerGFX.animator.Play(animationStates[id]);
        
        SetPuppetSorting(SetSorting.SortingLayers.Controls);
        CacheRenderers();

        // Reading Renderer.material gives each renderer its own material instance, so the tint
        // does not alter shared materials.
        foreach (Renderer r in renderers) r.material.color = Color.black;
    }

    void IncreaseBlackWallShatter()
    {
        shatterizer.radius += shatterRadiusIncrease;
        shatterizer.UpdateShatterParameters();

        AudioManager.Instance().Play2D("introHeartbeat", 1f, 1.0f);
    }

	void Update () 
    {
        // Runs every frame until the component is destroyed, so nothing else can enable input
        // during the sequence.
        InputManager.Disable();

        if (startWaitTimer < startWait)
        {
            startWaitTimer += Time.deltaTime;
            if (startWaitTimer >= startWait)
            {
                IncreaseBlackWallShatter();
            }

            // Returning here keeps the fade logic from starting until the wait ends. At that
            // moment the radius is 2.
            return;
        }

        // wait a bit
        if (fadeMode == FadeMode.FadeOut)
        {
            fadeOutTimer += Time.deltaTime;
        }

        if (fadeMode == FadeMode.FadeIn)
        {
            fadeInTimer += Time.deltaTime;
        }

        if (fadeInTimer >= waitForFadeIn && fadeMode == FadeMode.FadeIn)
        {
            // fadeSpeed is applied per frame, not per second, so a full fade takes 20 frames.
            // MoveTowards lands exactly on the target, which is why the equality test below works.
            colorFader = Mathf.MoveTowards(colorFader, 1f, fadeSpeed);
            currentPlayerColor = Color.Lerp(Color.black, Color.white, colorFader);
            foreach (Renderer r in renderers) r.material.color = currentPlayerColor;

            if (colorFader == 1f)
            {
                fadeInTimer = 0;
               fadeMode = FadeMode.FadeOut;
            }
        }

        // waitForFadeOut is never assigned and stays 0, so the fade out begins on the frame after
        // the fade in completes.
        if (fadeOutTimer >= waitForFadeOut && fadeMode == FadeMode.FadeOut)
        {
            // fade out
            colorFader = Mathf.MoveTowards(colorFader, 0f, fadeSpeed);
            currentPlayerColor = Color.Lerp(Color.black, Color.white, colorFader);
            foreach (Renderer r in renderers) r.material.color = currentPlayerColor;
            
            if (colorFader == 0f)
            {
                fadeOutTimer = 0;

                currentGFXID++;
                // All four looks are done here. Each switch added 2, so the radius is now 8 when
                // Shatter mode begins.
                if (currentGFXID >= gfxIDs.Length)
                {
                    // The lambda passed to LightFade.FadeIn calls LightFade.FadeOut.
                    LightFade.FadeIn(0f, 0.2f, 0f, () => 
                                     {
                        LightFade.FadeOut(0f, 1f, 0f);
                    });
                    storyPlayerGFX.ChangeGFX(StoryPlayerGFX.GFXID.Wheelchair);
                    storyPlayerGFX.transform.position = playerStartPosition.position;
                    storyPlayerGFX.GetComponentInChildren<Animator>().Play("Intro");
                    
                    foreach (GameObject g in enableObjects) g.SetActive(true);
                    foreach (GameObject g in disableObjects) g.SetActive(false);
                    
                    fadeMode = FadeMode.Shatter;

                    AudioManager.Instance().Play2D("shatterBass", 1f, 1.0f);
                    // Returning skips the Shatter block until the next frame.
                    return;
                }
                else
                {
                    ChangeGFX(gfxIDs[currentGFXID]);
                    fadeMode = FadeMode.FadeIn;                    
                    
                    IncreaseBlackWallShatter();
                }
            }
        }

        if (fadeMode == FadeMode.Shatter)
        {
            // Radius grows 0.1 per frame. Strength reaches 4 in 16 frames and the falloff reaches
            // 8 in 8 frames, so the radius governs when the sequence ends.
            shatterizer.radius = Mathf.MoveTowards(shatterizer.radius, 30f, 0.1f);
            shatterizer.alphaFalloffFactor = Mathf.MoveTowards(shatterizer.alphaFalloffFactor, 8f, 1f);
            shatterizer.strength = Mathf.MoveTowards(shatterizer.strength, 4f, 0.25f);
            shatterizer.UpdateShatterParameters();
            
            // The sequence ends at 25, before the target of 30. Starting from 8, that takes 170
            // frames.
            if (shatterizer.radius >= 25)
            {
                InputManager.Enable();
                shatterizer.Finish();
                Destroy(blackWall.gameObject);
                Destroy(this);
            }
        }
	}
}
