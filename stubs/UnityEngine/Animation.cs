// Stand-in for the Unity engine: Animator (Mecanim state/parameters), legacy Animation, clips; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Motion : Object { }

    public sealed class AnimationClip : Motion
    {
        public AnimationClip() { }
        /// <summary>
        /// Every clip reports 1 second here unless code in this assembly sets it, while a Unity
        /// clip's length comes from its keyframes.
        /// </summary>
        public float length { get; internal set; } = 1f;
    }

    public class TrackedReference { }

    public sealed class AnimationState : TrackedReference
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip { get; set; }
        [NonSerialized] Animation owner;
        [NonSerialized] List<AnimationState> list;

        List<AnimationState> States
        {
            get { if (list == null || owner != this) { list = new List<AnimationState>(); owner = this; } return list; }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in States) if (s.name == name) return s;
                // Only the component's single clip can get a state here, and that state is created
                // on first lookup; Unity's Animation also has states for every clip added to it.
                if (clip == null || clip.name != name) return null;
                AnimationState n = new AnimationState { clip = clip, name = name };
                States.Add(n);
                return n;
            }
        }

        public bool isPlaying { get { foreach (AnimationState s in States) if (s.enabled) return true; return false; } }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            AnimationState st = this[animation];
            if (st == null) return false;
            foreach (AnimationState s in States) if (s != st) { s.enabled = false; s.time = 0f; }
            st.enabled = true;
            return true;
        }
        public void Stop() { foreach (AnimationState s in States) { s.enabled = false; s.time = 0f; } }

        public IEnumerator GetEnumerator() { if (clip != null) _ = this[clip.name]; return States.ToArray().GetEnumerator(); }

        internal void Tick(float dt) { foreach (AnimationState s in States) if (s.enabled) s.time += dt * s.speed; }
    }

    public struct AnimatorStateInfo
    {
        internal string layer, state;
        internal int layerIndex;
        internal float time;
        public float normalizedTime { get { return time; } }
        /// <summary>
        /// Fixed at 1 here, unlike Unity, where it is the state's length in seconds. normalizedTime
        /// is thus the layer's time counter, which Advance raises by seconds times speed.
        /// </summary>
        public float length { get { return 1f; } }
        public bool IsName(string name)
        {
            if (state == null || name == null) return false;
            return name == state || name == layer + "." + state
                || (layerIndex == 0 && (name == "Base." + state || name == "Base Layer." + state));
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public sealed class Animator : Behaviour
    {
        // Stand-in only: the controller's layer names (the controller asset is not written).
        public List<string> layerNames = new List<string> { "Base Layer" };
        public float speed { get; set; } = 1f;

        sealed class Layer { public string state; public float time, weight; }
        sealed class State
        {
            public Animator owner;
            public readonly List<Layer> layers = new List<Layer>();
            public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
            public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
            public readonly Dictionary<string, int> ints = new Dictionary<string, int>();
            public readonly HashSet<string> triggers = new HashSet<string>();
        }
        [NonSerialized] State st;
        State S { get { if (st == null || st.owner != this) st = new State { owner = this }; return st; } }

        Layer L(int i)
        {
            List<Layer> ls = S.layers;
            while (ls.Count <= i) ls.Add(new Layer { weight = ls.Count == 0 ? 1f : 0f });
            return ls[i];
        }

        public int layerCount { get { return layerNames.Count; } }
        public string GetLayerName(int layerIndex) { return layerNames[layerIndex]; }
        public void SetLayerWeight(int layerIndex, float weight) { L(layerIndex).weight = weight; }
        public float GetLayerWeight(int layerIndex) { return L(layerIndex).weight; }
        /// <summary>
        /// Always false here, since this stub has no transitions; Unity reports true while a layer
        /// blends between states.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }

        public bool GetBool(string name) { bool v; return S.bools.TryGetValue(name, out v) && v; }
        public void SetBool(string name, bool value) { S.bools[name] = value; S.triggers.Remove(name); }
        public float GetFloat(string name) { float v; S.floats.TryGetValue(name, out v); return v; }
        public void SetFloat(string name, float value) { S.floats[name] = value; }
        public int GetInteger(string name) { int v; S.ints.TryGetValue(name, out v); return v; }
        public void SetInteger(string name, int value) { S.ints[name] = value; }
        /// <summary>
        /// Here the next Advance clears a trigger whether or not anything used it, unlike Unity,
        /// where the transition that fires on it resets it.
        /// </summary>
        public void SetTrigger(string name) { S.bools[name] = true; S.triggers.Add(name); }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int dot = stateName.IndexOf('.');
            if (dot > 0)
            {
                string prefix = stateName.Substring(0, dot);
                int li = layerNames.IndexOf(prefix);
                if (li < 0 && (prefix == "Base" || prefix == "Base Layer")) li = 0;
                if (li >= 0 && (layer < 0 || layer == li)) { layer = li; stateName = stateName.Substring(dot + 1); }
            }
            Layer l = L(Math.Max(0, layer));
            if (l.state != stateName) { l.state = stateName; l.time = 0f; }
            if (!float.IsNegativeInfinity(normalizedTime)) l.time = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Layer l = L(layerIndex);
            return new AnimatorStateInfo
            {
                layer = layerIndex < layerNames.Count ? layerNames[layerIndex] : null,
                layerIndex = layerIndex, state = l.state, time = l.time
            };
        }

        internal static void Advance(float dt)
        {
            foreach (Animator a in FindObjectsOfType<Animator>())
            {
                if (!a.isActiveAndEnabled) continue;
                State s = a.S;
                foreach (Layer l in s.layers) if (l.state != null) l.time += dt * a.speed;
                foreach (string t in s.triggers) s.bools[t] = false;
                s.triggers.Clear();
            }
            foreach (Animation a in FindObjectsOfType<Animation>()) if (a.isActiveAndEnabled) a.Tick(dt);
        }
    }
}
