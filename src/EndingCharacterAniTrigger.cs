/*
 * On OnStageStart, waits wait seconds and then plays the chosen character's end step. The bed
 * character and the wife get an Animator trigger, and the oscilloscope switches its tiled-texture
 * animation to "dead".
 */
using UnityEngine;
using System.Collections;

public class EndingCharacterAniTrigger : MonoBehaviour
{
    private Animator animator;

    public float wait;
    public enum CharacterType
    {
        CharBed,
        Wife,
        Oscilloscope,
    }
    public CharacterType character;

    private AnimateTiledTextureAdvanced tiledTexture;

	void Start ()
    {
        // The Animator may sit on a child, but the tiled texture must be on this object itself.
        animator = GetComponentInChildren<Animator>();
        tiledTexture = GetComponent<AnimateTiledTextureAdvanced>();
	}

    private void OnStageStart()
    {
        if (character == CharacterType.CharBed)
        {
            StartCoroutine(SetTrigger("Die"));
        }

        if (character == CharacterType.Wife)
        {
            StartCoroutine(SetTrigger("End"));
        }

        if (character == CharacterType.Oscilloscope)
        {
            StartCoroutine(SetAnimatedTexture("dead"));
        }
    }

    private IEnumerator SetTrigger(string triggerName)
    {
        // WaitForSeconds runs on scaled time, so the delay stretches while Time.timeScale is below
        // 1.
        yield return new WaitForSeconds(wait);
        animator.SetTrigger(triggerName);
    }

    private IEnumerator SetAnimatedTexture(string animationName)
    {
        yield return new WaitForSeconds(wait);
        tiledTexture.SetAnimation(animationName);
    }

}
