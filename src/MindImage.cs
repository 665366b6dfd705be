/*
 * Marks a trigger zone that the main or mirror player can touch. On first touch it grows a
 * permanent shatter hole around itself and feeds that hole to the background plane materials.
 * Awake silences the AudioSource, forces the collider into a trigger and preloads a voice-over.
 * Start builds the shatterizer at radius 0. After a touch, FixedUpdate eases the radius outward,
 * while Update fades the audio by distance to the nearer player. Enter, stay and exit events are
 * forwarded by name to messageReceiver, and each entry reports to the achievements.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class MindImage : MonoBehaviour {
    [System.Serializable]
    public class TriggerCallback
    {
        public string onEnter = "OnMindEnter";
        public string onStay = "OnMindStay";
        public string onExit = "OnMindExit";
    }

    public GameObject messageReceiver;
    public TriggerCallback callbacks;

    [Tooltip("A unique ID between 0 and N-1 for each of the N mind images.")]
    public int mindImageID = 0;

    public List<GameObject> shatterObjects = new List<GameObject>();
    public List<BackgroundPlane> backgroundPlanes = new List<BackgroundPlane>();

    public float radius = 5f;
    public float strength = 1f;

    public float shatterAlphaFalloffFactor = 1f;
    public float backgroundAlphaFalloffFactor = 1f;

    public Vector2 audibleDistance = new Vector2(1f, 7.5f);
    public float maxVolume = 1f;

    MainPlayer mainPlayer;
    MirrorPlayer mirrorPlayer;
    Shatterizer shatterizer;
    bool wasTriggered;
    GameObject triggerObject;

    void Awake() 
    {
        mainPlayer = FindObjectOfType<MainPlayer>();
        mirrorPlayer = FindObjectOfType<MirrorPlayer>();

        // A source that is not yet playing starts silent, so Update can fade it in once it plays.
        if (!GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().volume = 0f;   
        }

        GetComponent<Collider2D>().isTrigger = true;
        if (messageReceiver == null) messageReceiver = gameObject;

        VoiceOverTrigger v = gameObject.AddComponent<VoiceOverTrigger>();
        v.localClipID = "mind";
        v.PreloadVoiceOver();
    }

    void Start()
    {
        shatterizer = Shatterizer.New(Shatterizer.ShatterMode.Permanent);
        shatterizer.strength = strength;
        shatterizer.radius = 0;
        shatterizer.origin = transform.position;
        shatterizer.alphaFalloffFactor = shatterAlphaFalloffFactor;
        shatterizer.AddObjects(shatterObjects);
        shatterizer.Run();
        shatterizer.UpdateShatterParameters();
    }

    void Update()
    {
        // audio fading
        float dist = (mainPlayer.transform.position - transform.position).magnitude;
        // Volume follows whichever player is nearer. The mirror player is optional.
        if (mirrorPlayer != null) dist = Mathf.Min(dist, (mirrorPlayer.transform.position - transform.position).magnitude);

        if (GetComponent<AudioSource>().isPlaying)
        {
            if (!GetComponent<AudioSource>().playOnAwake) GetComponent<AudioSource>().playOnAwake = true;
                
            float vol3D = AudioManager.Instance().Fake3DVolume(dist, audibleDistance, maxVolume);

            // Volume rises at most 0.5 per second but drops at once, so going from 0 to 1 takes
            // two seconds.
            if (GetComponent<AudioSource>().volume < vol3D) GetComponent<AudioSource>().volume = Mathf.MoveTowards(GetComponent<AudioSource>().volume, vol3D, Time.deltaTime * 0.5f);
            else GetComponent<AudioSource>().volume = vol3D;
        }
    }

    void FixedUpdate()
    {
        if (!wasTriggered) return;

        // Each physics step closes 5 percent of the remaining gap. From 0 toward 5, the radius is
        // 0.25 after the first step and approaches 5 without reaching it exactly.
        shatterizer.radius = Mathf.Lerp(shatterizer.radius, radius, 0.05f);

        shatterizer.UpdateShatterParameters();
        

        foreach (BackgroundPlane p in backgroundPlanes)
        {
            // The cast drops z, and the Vector4 passed to the shader gets z and w of 0.
            p.GetComponent<Renderer>().material.SetVector("_MindImagePos", (Vector2)shatterizer.origin);
            p.GetComponent<Renderer>().material.SetFloat("_FalloffSize", shatterizer.radius);
            p.GetComponent<Renderer>().material.SetFloat("_FalloffFactor", backgroundAlphaFalloffFactor);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<MainPlayer>() || other.GetComponent<MirrorPlayer>())
        {
            // Sent on every entry, while the sound below plays only on the first.
            messageReceiver.SendMessage(callbacks.onEnter, SendMessageOptions.DontRequireReceiver);
            
            if (!wasTriggered)
            {
                AudioManager.Instance().Play2D("mindimage", 0.3f, 1.0f);
                
                if (GetComponent<AudioSource>().clip != null)
                {
                    if (!GetComponent<AudioSource>().isPlaying)
                    {
                        GetComponent<AudioSource>().Play();
                    }
                }
            }

            wasTriggered = true;

            InBetween.Achievements.A08_OneMindImage.Unlock();
            // The image's ID is reported on every entry, not only the first.
            InBetween.Achievements.A09_AllMindImages.CheckItem(mindImageID);

            // Only the last player to enter is tracked. If both players are inside, stay and exit
            // messages come only from that one.
            triggerObject = other.gameObject;
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject == triggerObject)
        {
            messageReceiver.SendMessage(callbacks.onStay, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject == triggerObject)
        {
            messageReceiver.SendMessage(callbacks.onExit, SendMessageOptions.DontRequireReceiver);
        }
    }
}
