// Stand-in for Unity's player loop: the frame loop, messages, scenes and Instantiate copies (engine not available here).
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly List<string> s_sceneOrder = new List<string>();
        static readonly List<string> s_loaded = new List<string>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<string, bool>> s_loadQueue = new List<KeyValuePair<string, bool>>();
        static readonly List<AsyncOperation> s_asyncOps = new List<AsyncOperation>();
        static readonly List<GameObject> s_pending = new List<GameObject>();
        static readonly HashSet<(Collider, Collider)> s_overlaps = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), (MethodInfo, int)> s_methods = new Dictionary<(Type, string), (MethodInfo, int)>();
        static int s_defer;
        static GameObject s_mouseTarget;

        public static readonly List<Exception> Errors = new List<Exception>();
        public static event Action OnReset;
        public static string ActiveScene { get; private set; } = "";
        public static IReadOnlyList<string> LoadedScenes { get { return s_loaded; } }
        public static IReadOnlyList<string> RegisteredScenes { get { return s_sceneOrder; } }

        public static IEnumerable<GameObject> AllObjects { get { return LiveObjects(); } }

        internal static List<GameObject> LiveObjects()
        {
            var list = new List<GameObject>();
            foreach (var go in s_objects) if (go.IsLive) list.Add(go);
            return list;
        }

        internal static IEnumerable<Object> Find(Type type)
        {
            foreach (var go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_components.ToArray()) if (!c.m_destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- scenes ----
        public static void RegisterScene(string name, Action build)
        {
            if (!s_scenes.ContainsKey(name)) s_sceneOrder.Add(name);
            s_scenes[name] = build;
        }

        public static void LoadScene(string name, bool additive = false)
        {
            if (!s_scenes.TryGetValue(name, out var build)) throw new ArgumentException("Scene not registered: " + name);
            if (!additive)
            {
                foreach (var go in LiveObjects())
                    if (go.transform.m_parent == null && !go.m_dontDestroy) DestroyNow(go);
                s_loaded.Clear();
                ActiveScene = name;
            }
            s_loaded.Add(name);
            Build(build);
        }

        internal static int SceneIndex(string name) { return s_sceneOrder.IndexOf(name); }

        internal static string SceneName(int index) { return index >= 0 && index < s_sceneOrder.Count ? s_sceneOrder[index] : null; }

        internal static void RequestLoad(string name, bool additive)
        {
            if (!s_scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
            s_loadQueue.Add(new KeyValuePair<string, bool>(name, additive));
        }

        internal static AsyncOperation RequestLoadAsync(string name, bool additive)
        {
            var op = new AsyncOperation();
            if (!s_scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); op.isDone = true; op.progress = 1f; return op; }
            op.m_frame = Time.frameCount;
            op.m_complete = () => LoadScene(name, additive);
            s_asyncOps.Add(op);
            return op;
        }

        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.m_prefab = true;
            return go;
        }

        public static void Build(Action build)
        {
            s_defer++;
            try { build(); }
            finally
            {
                if (--s_defer == 0) FlushPending();
            }
        }

        static void FlushPending()
        {
            while (s_pending.Count > 0)
            {
                var list = s_pending.ToArray();
                s_pending.Clear();
                foreach (var go in list) RefreshTree(go);
            }
        }

        // ---- activation and messages ----
        internal static void Refresh(GameObject go)
        {
            if (s_defer > 0) { if (!s_pending.Contains(go)) s_pending.Add(go); }
            else RefreshTree(go);
        }

        static void RefreshTree(GameObject go)
        {
            if (go.m_destroyed) return;
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.m_destroyed) continue;
                bool active = go.activeInHierarchy && go.IsLive;
                if (active && !b.m_awoken) { b.m_awoken = true; Send(b, "Awake"); }
                bool en = go.activeInHierarchy && go.IsLive && b.m_enabled && !b.m_destroyed;
                if (en && !b.m_onEnabled) { b.m_onEnabled = true; Send(b, "OnEnable"); }
                else if (!en && b.m_onEnabled) { b.m_onEnabled = false; Send(b, "OnDisable"); }
                if (!go.activeInHierarchy) StopCoroutines(b, null);
            }
            foreach (var t in go.transform.m_children.ToArray()) RefreshTree(t.m_gameObject);
        }

        // The message's method (most-derived declaration) and its parameter count, looked up once per type.
        static (MethodInfo, int) FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out var found)) return found;
            MethodInfo m = null;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1) { m = mi; break; }
            return s_methods[(type, name)] = (m, m == null ? 0 : m.GetParameters().Length);
        }

        internal static object Send(MonoBehaviour b, string name, params object[] args)
        {
            var (m, n) = FindMethod(b.GetType(), name);
            if (m == null) return null;
            if (n > args.Length) return null;
            try { return m.Invoke(b, n == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (Exception e) { Report(e); }
            return null;
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        static void SendAll(GameObject go, string name, params object[] args)
        {
            foreach (var c in go.m_components.ToArray())
                if (c is MonoBehaviour b && b.m_onEnabled && !b.m_destroyed) Send(b, name, args);
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var c in Find(typeof(MonoBehaviour))) list.Add((MonoBehaviour)c);
            return list;
        }

        public static void Pause(bool paused)
        {
            foreach (var b in Behaviours()) if (!b.m_destroyed && b.m_awoken) Send(b, "OnApplicationPause", paused);
        }

        // ---- frame loop ----
        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int n = (int)Math.Round(seconds / dt);
            for (int i = 0; i < n; i++) Frame(dt);
        }

        public static void Frame(float dt = 1f / 60f)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            foreach (var b in Behaviours())
            {
                if (b.m_started || !b.m_onEnabled || b.m_destroyed) continue;
                b.m_started = true;
                if (Send(b, "Start") is IEnumerator e && b.isActiveAndEnabled) b.StartCoroutine(e);
            }
            CheckTriggers();
            MouseEvents();
            Each("Update");
            RunCoroutines(false);
            Each("LateUpdate");
            CheckVisibility();
            RunCoroutines(true);
            var now = Time.time;
            foreach (var kv in s_destroyQueue.ToArray())
                if (kv.Value <= now) { s_destroyQueue.Remove(kv); if (kv.Key) DestroyNow(kv.Key); }
            var loads = s_loadQueue.ToArray();
            s_loadQueue.Clear();
            foreach (var kv in loads) LoadScene(kv.Key, kv.Value);
            foreach (var op in s_asyncOps.ToArray())
            {
                if (op.m_frame >= Time.frameCount) continue;
                if (!op.allowSceneActivation) { op.progress = 0.9f; continue; }
                s_asyncOps.Remove(op);
                op.m_complete();
                op.progress = 1f;
                op.isDone = true;
            }
        }

        static void Each(string message)
        {
            foreach (var b in Behaviours())
                if (b.m_started && b.m_onEnabled && !b.m_destroyed) Send(b, message);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_owner = owner, m_root = routine };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in s_coroutines)
                if (co.m_owner == (object)owner && (routine == null || co.m_root == routine)) co.m_done = true;
        }

        static void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                if (co.m_stack.Count == 0) { co.m_done = true; break; }
                var e = co.m_stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Report(ex); co.m_done = true; break; }
                if (!more) { co.m_stack.Pop(); continue; }
                var y = e.Current;
                if (y is IEnumerator inner) { co.m_stack.Push(inner); continue; }
                co.m_wait = y;
                co.m_frame = Time.frameCount;
                if (y is WaitForSeconds w) co.m_until = Time.time + w.m_seconds;
                return;
            }
            s_coroutines.Remove(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.m_done) { s_coroutines.Remove(co); continue; }
                if (!co.m_owner) { co.m_done = true; s_coroutines.Remove(co); continue; }
                if (!co.m_owner.gameObject.activeInHierarchy) continue;
                var w = co.m_wait;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= co.m_until;
                else if (w is Coroutine c) ready = c.m_done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else ready = Time.frameCount > co.m_frame;
                if (ready) Step(co);
            }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.m_gameObject); return; }
                if (c is MonoBehaviour b)
                {
                    if (b.m_onEnabled) { b.m_onEnabled = false; Send(b, "OnDisable"); }
                    if (b.m_awoken) Send(b, "OnDestroy");
                    StopCoroutines(b, null);
                }
                c.m_destroyed = true;
                c.m_gameObject?.m_components.Remove(c);
                return;
            }
            if (!(obj is GameObject go)) { obj.m_destroyed = true; return; }
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (var g in all)
                foreach (var cc in g.m_components.ToArray())
                    if (cc is MonoBehaviour b && b.m_onEnabled && !b.m_destroyed) { b.m_onEnabled = false; Send(b, "OnDisable"); }
            foreach (var g in all)
                foreach (var cc in g.m_components.ToArray())
                    if (cc is MonoBehaviour b && b.m_awoken && !b.m_destroyed) Send(b, "OnDestroy");
            foreach (var g in all)
            {
                foreach (var cc in g.m_components)
                {
                    if (cc is MonoBehaviour b) StopCoroutines(b, null);
                    cc.m_destroyed = true;
                }
                g.m_destroyed = true;
                s_objects.Remove(g);
            }
            go.transform.m_parent?.m_children.Remove(go.transform);
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            if (go.m_destroyed) return;
            all.Add(go);
            foreach (var t in go.transform.m_children.ToArray()) Collect(t.m_gameObject, all);
        }

        public static void Reset()
        {
            foreach (var go in s_objects.ToArray())
                if (!go.m_destroyed && go.transform.m_parent == null) DestroyNow(go);
            foreach (var go in s_objects.ToArray()) DestroyNow(go);
            s_objects.Clear();
            s_destroyQueue.Clear();
            s_coroutines.Clear();
            s_loadQueue.Clear();
            s_asyncOps.Clear();
            s_pending.Clear();
            s_overlaps.Clear();
            s_visible.Clear();
            s_loaded.Clear();
            s_defer = 0;
            s_mouseTarget = null;
            ActiveScene = "";
            Time.ResetTime();
            Input.ResetInput();
            Application.ResetApp();
            Errors.Clear();
            OnReset?.Invoke();
        }

        // ---- visibility messages: a renderer is visible while its bounds are on screen through a camera ----
        static readonly HashSet<Renderer> s_visible = new HashSet<Renderer>();

        static void CheckVisibility()
        {
            var cameras = new List<Camera>();
            foreach (var o in Find(typeof(Camera))) if (((Camera)o).enabled) cameras.Add((Camera)o);
            foreach (var o in Find(typeof(Renderer)))
            {
                var r = (Renderer)o;
                bool visible = r.enabled && cameras.Exists(c => Sees(c, r.bounds, r.gameObject.layer));
                if (visible == s_visible.Contains(r)) continue;
                if (visible) s_visible.Add(r); else s_visible.Remove(r);
                foreach (var b in r.gameObject.GetComponents<MonoBehaviour>())
                    if (b.m_started && !b.m_destroyed) Send(b, visible ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }

        static bool Sees(Camera c, Bounds b, int layer)
        {
            if ((c.cullingMask & (1 << layer)) == 0) return false;
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                var p = c.WorldToScreenPoint(new Vector3((i & 1) == 0 ? b.min.x : b.max.x, (i & 2) == 0 ? b.min.y : b.max.y, (i & 4) == 0 ? b.min.z : b.max.z));
                x0 = Math.Min(x0, p.x); x1 = Math.Max(x1, p.x); y0 = Math.Min(y0, p.y); y1 = Math.Max(y1, p.y);
            }
            return x1 >= 0 && y1 >= 0 && x0 <= Screen.width && y0 <= Screen.height;
        }

        // ---- physics messages ----
        static void CheckTriggers()
        {
            var cols = new List<Collider>();
            foreach (var o in Find(typeof(Collider))) if (((Collider)o).enabled) cols.Add((Collider)o);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if ((!a.isTrigger && !b.isTrigger) || a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds)) continue;
                    if (a.GetInstanceID() > b.GetInstanceID()) { var t = a; a = b; b = t; }
                    now.Add((a, b));
                    if (!s_overlaps.Contains((a, b)))
                    {
                        SendAll(a.gameObject, "OnTriggerEnter", b);
                        SendAll(b.gameObject, "OnTriggerEnter", a);
                    }
                }
            foreach (var p in s_overlaps)
                if (!now.Contains(p) && p.Item1 && p.Item2 && p.Item1.enabled && p.Item2.enabled)
                {
                    SendAll(p.Item1.gameObject, "OnTriggerExit", p.Item2);
                    SendAll(p.Item2.gameObject, "OnTriggerExit", p.Item1);
                }
            s_overlaps.Clear();
            s_overlaps.UnionWith(now);
        }

        static void MouseEvents()
        {
            if (Input.GetMouseButtonDown(0))
            {
                s_mouseTarget = Physics.PickAtMouse();
                if (s_mouseTarget) SendAll(s_mouseTarget, "OnMouseDown");
            }
            if (Input.GetMouseButtonUp(0) && s_mouseTarget)
            {
                var t = s_mouseTarget;
                s_mouseTarget = null;
                SendAll(t, "OnMouseUp");
                if (Physics.PickAtMouse() == t) SendAll(t, "OnMouseUpAsButton");
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, bool place, Vector3 pos, Quaternion rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return original.CloneAsset();
            var map = new Dictionary<Object, Object>();
            GameObject copy = null;
            Build(() =>
            {
                copy = CloneTree(src, map);
                copy.m_name = src.m_name + "(Clone)";
                foreach (var kv in map)
                    if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
                var t = copy.transform;
                t.position = place ? pos : src.transform.position;
                t.rotation = place ? rot : src.transform.rotation;
                Refresh(copy);
            });
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.m_name);
            if (src.transform is RectTransform) go.transform.ReplaceWithRect();
            map[src] = go;
            go.m_activeSelf = src.m_activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            foreach (var c in src.m_components)
            {
                if (c.m_destroyed) continue;
                map[c] = c is Transform ? go.transform : go.AddRaw(c.GetType());
            }
            Transform st = src.transform, dt = go.transform;
            if (st is RectTransform) CopyFields(st, dt, map);
            dt.m_pos = st.m_pos; dt.m_rot = st.m_rot; dt.m_scale = st.m_scale;
            foreach (var ch in st.m_children)
            {
                var cc = CloneTree(ch.m_gameObject, map);
                cc.transform.m_parent = dt;
                dt.m_children.Add(cc.transform);
            }
            return go;
        }

        static readonly Type[] s_core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            if (src is Behaviour sb) ((Behaviour)dst).m_enabled = sb.m_enabled;
            for (var t = src.GetType(); t != null && Array.IndexOf(s_core, t) < 0 && t != typeof(object); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!stub && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
                    if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out var v)) f.SetValue(dst, v);
                }
            }
        }

        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (typeof(Delegate).IsAssignableFrom(type) || type == typeof(object) || type.IsInterface) return false;
            if (value == null || type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType) return true;
            if (value is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
            if (depth > 7) return false;
            if (type.IsArray)
            {
                var a = (Array)value;
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    if (!TryCopy(a.GetValue(i), type.GetElementType(), map, depth + 1, out var e)) return false;
                    na.SetValue(e, i);
                }
                result = na;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.GetGenericArguments()[0];
                var l = (IList)value;
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var x in l)
                {
                    if (!TryCopy(x, et, map, depth + 1, out var e)) return false;
                    nl.Add(e);
                }
                result = nl;
                return true;
            }
            var vt = value.GetType();
            if ((vt.Attributes & TypeAttributes.Serializable) == 0 || (vt.Namespace != null && vt.Namespace.StartsWith("System"))) return false;
            var n = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(vt, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
            CopyFields(value, n, map, depth + 1);
            result = n;
            return true;
        }
    }
}
