/*
 * Keeps an AudioSource at the AudioManager's adjustment of its Awake volume. The adjustment is
 * reapplied every physics step, so later changes to it are picked up.
 */
using UnityEngine;

public class SFXVolumeControl : MonoBehaviour {

    float orgVolume;
    AudioSource audioSource;
    void Awake()
    {
        audioSource = GetComponent<AudioSource>();

        // The inspector volume is kept as the base, so repeated adjustment never compounds.
        orgVolume = audioSource.volume;
        audioSource.volume = AudioManager.Instance().AdjustSoundVolume(orgVolume);
    }

    void FixedUpdate()
    {
        audioSource.volume = AudioManager.Instance().AdjustSoundVolume(orgVolume);
    }
}
