// Stand-in for Unity's UnityEngine.GameObject (engine not available here).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [ThreadStatic] internal static GameObject s_building;
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_dontDestroy;
        internal bool m_prefab;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            m_name = name;
            AddRaw(typeof(Transform));
            Engine.s_objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        internal Component AddRaw(Type type)
        {
            var prev = s_building;
            s_building = this;
            try
            {
                var c = (Component)Activator.CreateInstance(type, true);
                c.m_gameObject = this;
                m_components.Add(c);
                return c;
            }
            finally { s_building = prev; }
        }

        public Transform transform { get { return (Transform)m_components[0]; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.m_parent) if (!t.m_gameObject.m_activeSelf) return false;
                return true;
            }
        }

        internal bool IsLive { get { return !m_destroyed && !transform.root.m_gameObject.m_prefab; } }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWithRect();
                return transform;
            }
            var c = AddRaw(type);
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (var c in m_components) if (!c.m_destroyed && c.GetType().Name == type) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            Collect(this, list, false, false);
            return list.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (var c in m_components) if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool children, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_components) if (!c.m_destroyed && c is T t) list.Add(t);
            if (children) foreach (var ch in go.transform.m_children) Collect(ch.m_gameObject, list, true, includeInactive);
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, list, true, includeInactive);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, list, true, includeInactive);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            Collect(this, result, true, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.m_parent)
            {
                if (!t.m_gameObject.activeInHierarchy) continue;
                foreach (var c in t.m_gameObject.m_components) if (!c.m_destroyed && c is T r) return r;
            }
            return default(T);
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    var path = name.TrimStart('/');
                    int i = path.IndexOf('/');
                    if (go.transform.m_parent == null && go.m_name == path.Substring(0, i))
                    {
                        var t = go.transform.Find(path.Substring(i + 1));
                        if (t != null && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
                    }
                }
                else if (go.m_name == name) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            var all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.LiveObjects()) if (go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }
}
