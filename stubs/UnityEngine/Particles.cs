// Stand-in for the Unity engine: ParticleSystem (particles are data: emitted, aged and dropped; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Particles are plain data: Advance ages, moves and drops each system's particles, then emits
    /// whole ones from a fractional accumulator up to maxParticles.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            /// <summary>
            /// Unlike Unity's public position and lifetime properties, these are internal fields
            /// that outside code cannot set.
            /// </summary>
            internal Vector3 position;
            internal float remainingLifetime, startLifetime;
            public Vector3 velocity { get; set; }
            public Color32 color { get; set; }
        }

        public float emissionRate { get; set; } = 10f;
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public int maxParticles { get; set; } = 1000;

        sealed class State { public ParticleSystem owner; public bool playing = true; public float pending; public readonly List<Particle> list = new List<Particle>(); }
        [NonSerialized] State st;
        State S { get { if (st == null || st.owner != this) st = new State { owner = this }; return st; } }

        public int particleCount { get { return S.list.Count; } }
        public void Play() { S.playing = true; }
        public void Stop() { S.playing = false; S.pending = 0f; }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, S.list.Count);
            S.list.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            S.list.Clear();
            for (int i = 0; i < Math.Min(Math.Min(size, particles.Length), maxParticles); i++) S.list.Add(particles[i]);
        }

        internal static void Advance(float dt)
        {
            foreach (ParticleSystem ps in FindObjectsOfType<ParticleSystem>())
            {
                State s = ps.S;
                List<Particle> l = s.list;
                for (int i = l.Count - 1; i >= 0; i--)
                {
                    Particle p = l[i];
                    p.remainingLifetime -= dt;
                    if (p.remainingLifetime <= 0f) { l.RemoveAt(i); continue; }
                    p.position += p.velocity * dt;
                    l[i] = p;
                }
                if (!s.playing) continue;
                s.pending += ps.emissionRate * dt;
                int n = (int)s.pending;
                s.pending -= n;
                for (int i = 0; i < n && l.Count < ps.maxParticles; i++)
                    l.Add(new Particle
                    {
                        position = ps.transform.position, velocity = ps.transform.forward * ps.startSpeed,
                        remainingLifetime = ps.startLifetime, startLifetime = ps.startLifetime, color = Color.white
                    });
            }
        }
    }
}
