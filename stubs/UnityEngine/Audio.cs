// Stand-in for the Unity engine: audio (AudioClip, AudioSource, AudioListener); nothing is heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public sealed class AudioClip : Object
    {
        public AudioClip() { }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public int frequency { get; private set; } = 44100;
        public int samples { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Here channels and stream are ignored and the clip holds no sample data, unlike
            // Unity's AudioClip.Create.
            return new AudioClip { name = name, samples = Math.Max(0, lengthSamples), frequency = frequency };
        }
    }

    public sealed class AudioListener : Behaviour { }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
        public float dopplerLevel { get; set; } = 1f;
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        // Stand-in only: every PlayOneShot call's clip, in order.
        [NonSerialized] public readonly List<AudioClip> oneShots = new List<AudioClip>();

        [NonSerialized] bool playing, paused;
        [NonSerialized] float t;

        public bool isPlaying { get { return playing && !paused; } }
        public float time
        {
            get { return t; }
            set { t = Math.Max(0f, clip != null ? Math.Min(value, clip.length) : value); }
        }
        public int timeSamples
        {
            get { return clip != null ? (int)(t * clip.frequency) : 0; }
            set { if (clip != null && clip.frequency > 0) time = (float)value / clip.frequency; }
        }

        public void Play()
        {
            if (clip == null) return;
            if (playing && !paused) t = 0f;   // Play on a paused source resumes it, as in Unity
            playing = true; paused = false;
        }
        public void Stop() { playing = false; paused = false; t = 0f; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }
        /// <summary>
        /// Here volumeScale is ignored, unlike Unity, where it scales the one-shot's volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null) oneShots.Add(clip); }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() { Stop(); }

        internal static void Advance(float dt)
        {
            foreach (AudioSource s in FindObjectsOfType<AudioSource>())
            {
                if (!s.isPlaying || !s.isActiveAndEnabled) continue;
                float len = s.clip != null ? s.clip.length : 0f;
                // Here a negative pitch still moves time forward, while Unity plays the clip
                // backwards.
                s.t += dt * Math.Abs(s.pitch);
                if (s.t < len) continue;
                if (s.loop && len > 0f) s.t %= len;
                else s.Stop();
            }
        }
    }
}
