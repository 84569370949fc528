// Stand-in for Unity's UnityEngine.Transform, RectTransform and Space (engine not available here).
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_pos;
        internal Quaternion m_rot = Quaternion.identity;
        internal Vector3 m_scale = Vector3.one;

        public Vector3 localPosition { get { return m_pos; } set { m_pos = value; } }
        public Quaternion localRotation { get { return m_rot; } set { m_rot = value; } }
        public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }
        public Vector3 localEulerAngles { get { return m_rot.eulerAngles; } set { m_rot = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_parent == null ? m_pos : m_parent.TransformPoint(m_pos); }
            set { m_pos = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_rot : m_parent.rotation * m_rot; }
            set { m_rot = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale { get { return m_parent == null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale); } }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_pos + m_rot * Vector3.Scale(m_scale, p);
            return m_parent == null ? v : m_parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_parent != null) p = m_parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(m_rot) * (p - m_pos);
            return new Vector3(Div(v.x, m_scale.x), Div(v.y, m_scale.y), Div(v.z, m_scale.z));
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 target) { LookAt(target, Vector3.up); }
        public void LookAt(Vector3 target, Vector3 worldUp)
        {
            var d = target - position;
            if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(Vector3 euler, Space relativeTo)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) m_rot = m_rot * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }

        public void Translate(Vector3 v) { Translate(v, Space.Self); }
        public void Translate(Vector3 v, Space relativeTo) { position += relativeTo == Space.Self ? TransformDirection(v) : v; }

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || (p != null && p.IsChildOf(this))) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                m_scale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            Engine.Refresh(m_gameObject);
        }

        public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.m_parent) if (t == p) return true;
            return false;
        }

        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int i) { return m_children[i]; }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.m_children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string path) { return Find(path); }

        public void DetachChildren() { foreach (var c in m_children.ToArray()) c.SetParent(null, true); }

        public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.m_children.IndexOf(this); }

        public void SetSiblingIndex(int i)
        {
            if (m_parent == null) return;
            var list = m_parent.m_children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(i, 0, list.Count), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

        internal void ReplaceWithRect()
        {
            var go = m_gameObject;
            var r = (RectTransform)go.AddRaw(typeof(RectTransform));
            go.m_components.Remove(r);
            go.m_components[0] = r;
            r.m_pos = m_pos; r.m_rot = m_rot; r.m_scale = m_scale;
            r.m_parent = m_parent;
            if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(this)] = r;
            foreach (var c in m_children) { c.m_parent = r; r.m_children.Add(c); }
            m_destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        Vector2 ParentSize { get { return m_parent is RectTransform p ? p.rect.size : Vector2.zero; } }

        Vector2 AnchorRef
        {
            get
            {
                if (!(m_parent is RectTransform p)) return Vector2.zero;
                var pr = p.rect;
                var a = new Vector2(Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
                return new Vector2(pr.xMin + a.x * pr.width, pr.yMin + a.y * pr.height);
            }
        }

        public Vector2 anchoredPosition
        {
            get { var a = AnchorRef; return new Vector2(m_pos.x - a.x, m_pos.y - a.y); }
            set { var a = AnchorRef; m_pos = new Vector3(value.x + a.x, value.y + a.y, m_pos.z); }
        }

        public Rect rect
        {
            get
            {
                var ps = ParentSize;
                float w = sizeDelta.x + (anchorMax.x - anchorMin.x) * ps.x, h = sizeDelta.y + (anchorMax.y - anchorMin.y) * ps.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentSize;
            int i = (int)axis;
            var sd = sizeDelta;
            sd[i] = size - (anchorMax[i] - anchorMin[i]) * ps[i];
            sizeDelta = sd;
        }
    }
}
