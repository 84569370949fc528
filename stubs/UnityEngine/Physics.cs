// Stand-in for Unity's Camera, Ray, RaycastHit, Physics, colliders and LayerMask: orthographic camera maths and raycasts against colliders' world bounds (engine not available here).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        Vector3 m_dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_dir = direction.normalized; }
        public Vector3 direction { get { return m_dir; } set { m_dir = value.normalized; } }
        public Vector3 GetPoint(float distance) { return origin + m_dir * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct LayerMask
    {
        static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "HUD" };

        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

        public static int NameToLayer(string layerName)
        {
            int i = s_names.IndexOf(layerName);
            if (i < 0 && !string.IsNullOrEmpty(layerName) && s_names.Count < 32) { s_names.Add(layerName); i = s_names.Count - 1; }
            return i;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
        {
            var b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(t.TransformPoint(center + Vector3.Scale(size * 0.5f,
                    new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f))));
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds { get { return WorldBox(transform, center, size); } }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public virtual Bounds bounds { get { return WorldBox2D(Vector2.zero); } }
        internal Bounds WorldBox2D(Vector2 size) { return Collider.WorldBox(transform, offset, new Vector3(size.x, size.y, 0f)); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds { get { return WorldBox2D(size); } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            bool found = false;
            foreach (var o in Engine.Find(typeof(Collider)))
            {
                var c = (Collider)o;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (Hit(c.bounds, ray, out var d) && d <= best)
                {
                    best = d;
                    found = true;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return found;
        }

        internal static bool Hit(Bounds b, Ray r, out float dist)
        {
            float tmin = 0f, tmax = float.PositiveInfinity;
            Vector3 mn = b.min, mx = b.max;
            dist = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = r.origin[i], d = r.direction[i];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < mn[i] || o > mx[i]) return false;
                    continue;
                }
                float t1 = (mn[i] - o) / d, t2 = (mx[i] - o) / d;
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }

        // What OnMouseDown/Up would hit: cameras by depth (highest first), 3D and 2D colliders in the camera's culling mask.
        internal static GameObject PickAtMouse()
        {
            var cams = new List<Camera>();
            foreach (var o in Engine.Find(typeof(Camera))) if (((Camera)o).enabled) cams.Add((Camera)o);
            cams.Sort((a, b) => b.depth.CompareTo(a.depth));
            foreach (var cam in cams)
            {
                var ray = cam.ScreenPointToRay(Input.mousePosition);
                GameObject best = null;
                float bestD = cam.farClipPlane;
                foreach (var o in Engine.Find(typeof(Component)))
                {
                    Bounds b;
                    if (o is Collider c && c.enabled) b = c.bounds;
                    else if (o is Collider2D c2 && c2.enabled) b = c2.bounds;
                    else continue;
                    int layer = ((Component)o).gameObject.layer;
                    if (layer == 2 || (cam.cullingMask & (1 << layer)) == 0) continue;
                    if (Hit(b, ray, out var d) && d <= bestD) { bestD = d; best = ((Component)o).gameObject; }
                }
                if (best != null) return best;
            }
            return null;
        }
    }

    public class Camera : Behaviour
    {
        float? m_aspect;

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return m_aspect ?? (float)pixelWidth / pixelHeight; } set { m_aspect = value; } }

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var o in Engine.Find(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((l.x / (orthographicSize * aspect) + 1f) * 0.5f * pixelWidth,
                (l.y / orthographicSize + 1f) * 0.5f * pixelHeight, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var l = new Vector3((s.x / pixelWidth * 2f - 1f) * orthographicSize * aspect,
                (s.y / pixelHeight * 2f - 1f) * orthographicSize, s.z);
            return transform.position + transform.rotation * l;
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
        }
    }
}
