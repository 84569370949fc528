// Stand-in for Unity's UnityEngine.Animator (engine not available here): records what it is told.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_params = new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        // What it was told, in order ("SetTrigger Flash", "Play Idle" ...).
        public readonly List<string> history = new List<string>();
        public string lastTrigger { get; private set; }
        public string lastState { get; private set; }

        void Note(string s)
        {
            history.Add(s);
            if (history.Count > 100) history.RemoveAt(0);
        }

        public void SetTrigger(string name) { m_params[name] = true; lastTrigger = name; Note("SetTrigger " + name); }
        public void ResetTrigger(string name) { m_params.Remove(name); Note("ResetTrigger " + name); }
        public void SetBool(string name, bool v) { m_params[name] = v; Note("SetBool " + name + " " + v); }
        public bool GetBool(string name) => m_params.TryGetValue(name, out object v) && v is bool b && b;
        public void SetInteger(string name, int v) { m_params[name] = v; Note("SetInteger " + name + " " + v); }
        public int GetInteger(string name) => m_params.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetFloat(string name, float v) { m_params[name] = v; Note("SetFloat " + name + " " + v); }
        public float GetFloat(string name) => m_params.TryGetValue(name, out object v) && v is float f ? f : 0f;

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { lastState = stateName; Note("Play " + stateName); }
        public void CrossFade(string stateName, float duration) { Play(stateName); }
    }
}
