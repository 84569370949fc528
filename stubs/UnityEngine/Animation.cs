// Stand-in for Unity's legacy UnityEngine.Animation, AnimationState and AnimationClip (engine not available here).
// A clip has a length (1 s unless set) and plays that long in game time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
    }

    public class AnimationState
    {
        float m_start;

        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }

        public AnimationClip clip { get; }
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public bool enabled { get; set; }
        public float length => clip.length;

        bool Loops => (wrapMode != WrapMode.Default ? wrapMode : clip.wrapMode) is WrapMode.Loop or WrapMode.PingPong;

        public float time
        {
            get { return enabled ? (Time.time - m_start) * speed : 0f; }
            set { m_start = Time.time - (speed != 0f ? value / speed : 0f); }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 1f; }
            set { time = value * length; }
        }

        internal bool playing => enabled && (Loops || time < length);

        internal void Start() { enabled = true; time = 0f; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public void AddClip(AnimationClip c, string name)
        {
            m_states[name] = new AnimationState(c, name);
            if (clip == null) clip = c;
        }

        public AnimationClip GetClip(string name) => this[name].clip;

        public int GetClipCount() => m_states.Count;

        // A state the scene did not set up gets a default 1 s clip, so blank objects still play.
        public AnimationState this[string name]
        {
            get
            {
                if (!m_states.TryGetValue(name, out AnimationState s))
                {
                    AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
                    s = new AnimationState(c, name);
                    m_states[name] = s;
                }
                return s;
            }
        }

        string DefaultName => clip != null ? clip.name ?? "" : "";

        public bool Play() => Play(DefaultName, PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) => Play(DefaultName, mode);
        public bool Play(string name) => Play(name, PlayMode.StopSameLayer);
        public bool Play(string name, PlayMode mode)
        {
            foreach (AnimationState s in m_states.Values) s.enabled = false;
            this[name].Start();
            return true;
        }

        public void CrossFade(string name) { Play(name); }
        public void CrossFade(string name, float fadeLength) { Play(name); }
        public AnimationState PlayQueued(string name) { if (!isPlaying) Play(name); return this[name]; }

        public void Stop() { foreach (AnimationState s in m_states.Values) s.enabled = false; }
        public void Stop(string name) { if (m_states.TryGetValue(name, out AnimationState s)) s.enabled = false; }
        public void Rewind() { foreach (AnimationState s in m_states.Values) if (s.enabled) s.time = 0f; }
        public void Sample() { }

        public bool isPlaying
        {
            get { foreach (AnimationState s in m_states.Values) if (s.playing) return true; return false; }
        }

        public bool IsPlaying(string name) => m_states.TryGetValue(name, out AnimationState s) && s.playing;

        public IEnumerator GetEnumerator() => m_states.Values.GetEnumerator();
    }
}
