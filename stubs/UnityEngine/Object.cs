// Stand-in for Unity's UnityEngine.Object (engine not available here).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        int m_id = ++s_nextId;
        internal string m_name = "";
        internal bool m_destroyed;

        public string name
        {
            get { return this is Component c && (object)c.m_gameObject != null ? c.m_gameObject.m_name : m_name; }
            set
            {
                if (this is Component c && (object)c.m_gameObject != null) c.m_gameObject.m_name = value;
                else m_name = value;
            }
        }

        public int GetInstanceID() { return m_id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool Gone(Object o) { return (object)o == null || o.m_destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = Gone(a), bn = Gone(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !Gone(o); }

        public static Object Instantiate(Object original) { return Engine.Clone(original, false, default(Vector3), default(Quaternion)); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Clone(original, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        internal Object CloneAsset()
        {
            var o = (Object)MemberwiseClone();
            o.m_id = ++s_nextId;
            o.m_name = m_name + "(Clone)";
            return o;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj) Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj) Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go) go.transform.root.gameObject.m_dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.Find(type)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Engine.Find(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Engine.Find(type)).ToArray(); }
    }
}
