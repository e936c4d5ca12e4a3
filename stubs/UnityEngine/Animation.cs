// Stand-in for the Unity engine: legacy Animation with named states; state time follows Time.time, nothing is sampled.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AnimationState
    {
        internal Animation owner;
        public string name;
        public AnimationClip clip;
        public float weight;
        public int layer;
        public AnimationBlendMode blendMode;
        public WrapMode wrapMode;
        bool m_enabled;
        float m_time, m_anchor;

        float Raw { get { return m_enabled ? m_time + (Time.time - m_anchor) : m_time; } }
        void Anchor() { m_time = Raw; m_anchor = Time.time; }

        // A playing state that does not loop stops and rewinds once its time passes its length.
        void Check()
        {
            bool loops = wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever;
            if (m_enabled && !loops && Raw >= length) { m_enabled = false; m_time = 0f; }
        }

        public float length { get { return clip != null ? clip.length : 1f; } }
        public bool enabled { get { Check(); return m_enabled; } set { Check(); Anchor(); m_enabled = value; } }
        public float time { get { Check(); return Raw; } set { m_time = value; m_anchor = Time.time; } }
        public float normalizedTime { get { return time / length; } set { time = value * length; } }

        internal void Stop() { enabled = false; time = 0f; }
        internal AnimationState CopyFor(Animation a) { var s = (AnimationState)MemberwiseClone(); s.owner = a; return s; }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        List<AnimationState> m_states = new List<AnimationState>();

        // States copied from another Animation (by Instantiate) are made this one's own before use.
        List<AnimationState> States
        {
            get
            {
                if (m_states == null) m_states = new List<AnimationState>();
                else if (m_states.Count > 0 && m_states[0].owner != this) m_states = m_states.ConvertAll(s => s.CopyFor(this));
                return m_states;
            }
        }

        AnimationState Find(string name) { return States.Find(s => s.name == name); }

        public AnimationState this[string name]
        {
            get
            {
                var s = Find(name);
                if (s == null)
                {
                    s = new AnimationState { owner = this, name = name, clip = clip != null && clip.name == name ? clip : null };
                    States.Add(s);
                }
                return s;
            }
        }

        public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; }

        public bool Play() { return clip != null && Play(clip.name); }

        // Stops the other states of the same layer; a state already playing goes on from where it is.
        public bool Play(string animation)
        {
            var s = this[animation];
            foreach (var o in States) if (o != s && o.layer == s.layer) o.Stop();
            if (!s.enabled) s.time = 0f;
            s.enabled = true;
            s.weight = 1f;
            return true;
        }

        // No fading here: the same as Play.
        public void CrossFade(string animation) { Play(animation); }

        public void Stop() { foreach (var s in States) s.Stop(); }
        public void Rewind() { foreach (var s in States) s.time = 0f; }
        public bool IsPlaying(string name) { var s = Find(name); return s != null && s.enabled; }
    }
}
