// Stand-in for Unity's UnityEngine.Material, Shader and MaterialPropertyBlock (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        public static int PropertyToID(string name)
        {
            if (!s_ids.TryGetValue(name, out int id))
            {
                id = s_ids.Count + 1;
                s_ids[name] = id;
            }
            return id;
        }

        public static Shader Find(string name)
        {
            if (!s_shaders.TryGetValue(name, out Shader s))
            {
                s = new Shader { name = name };
                s_shaders[name] = s;
            }
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<int, object> m_store = new Dictionary<int, object>();
        Material m_storeOwner;

        // Object.Instantiate copies fields only, so a copy takes its own table on first use.
        Dictionary<int, object> m_props
        {
            get
            {
                if (!ReferenceEquals(m_storeOwner, this))
                {
                    m_store = new Dictionary<int, object>(m_store);
                    m_storeOwner = this;
                }
                return m_store;
            }
        }

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.m_props) m_props[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        T Get<T>(int id, T dflt) => m_props.TryGetValue(id, out object v) && v is T t ? t : dflt;
        static int Id(string name) => Shader.PropertyToID(name);

        public bool HasProperty(string name) => m_props.ContainsKey(Id(name));
        public void SetFloat(string name, float v) { m_props[Id(name)] = v; }
        public void SetFloat(int id, float v) { m_props[id] = v; }
        public float GetFloat(string name) => Get(Id(name), 0f);
        public float GetFloat(int id) => Get(id, 0f);
        public void SetInt(string name, int v) { m_props[Id(name)] = (float)v; }
        public int GetInt(string name) => (int)Get(Id(name), 0f);
        public void SetColor(string name, Color v) { m_props[Id(name)] = v; }
        public void SetColor(int id, Color v) { m_props[id] = v; }
        public Color GetColor(string name) => Get(Id(name), Color.white);
        public Color GetColor(int id) => Get(id, Color.white);
        public void SetVector(string name, Vector4 v) { m_props[Id(name)] = v; }
        public Vector4 GetVector(string name) => Get(Id(name), Vector4.zero);
        public void SetTexture(string name, Texture v) { m_props[Id(name)] = v; }
        public void SetTexture(int id, Texture v) { m_props[id] = v; }
        public Texture GetTexture(string name) => Get<Texture>(Id(name), null);
        public Texture GetTexture(int id) => Get<Texture>(id, null);
        public void SetTextureOffset(string name, Vector2 v) { m_props[Id(name + "_ST_offset")] = v; }
        public Vector2 GetTextureOffset(string name) => Get(Id(name + "_ST_offset"), Vector2.zero);
        public void SetTextureScale(string name, Vector2 v) { m_props[Id(name + "_ST_scale")] = v; }
        public Vector2 GetTextureScale(string name) => Get(Id(name + "_ST_scale"), Vector2.one);
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<int, object> m_props = new Dictionary<int, object>();

        public bool isEmpty => m_props.Count == 0;
        public void Clear() { m_props.Clear(); }

        public void AddFloat(int id, float v) { m_props[id] = v; }
        public void AddFloat(string name, float v) { AddFloat(Shader.PropertyToID(name), v); }
        public void AddVector(int id, Vector4 v) { m_props[id] = v; }
        public void AddVector(string name, Vector4 v) { AddVector(Shader.PropertyToID(name), v); }
        public void AddColor(int id, Color v) { m_props[id] = v; }
        public void AddColor(string name, Color v) { AddColor(Shader.PropertyToID(name), v); }
        public void SetFloat(int id, float v) { m_props[id] = v; }
        public void SetFloat(string name, float v) { AddFloat(name, v); }
        public void SetVector(int id, Vector4 v) { m_props[id] = v; }
        public void SetVector(string name, Vector4 v) { AddVector(name, v); }
        public void SetColor(int id, Color v) { m_props[id] = v; }
        public void SetColor(string name, Color v) { AddColor(name, v); }
        public void SetTexture(int id, Texture v) { m_props[id] = v; }
        public void SetTexture(string name, Texture v) { SetTexture(Shader.PropertyToID(name), v); }

        public float GetFloat(int id) => m_props.TryGetValue(id, out object v) && v is float f ? f : 0f;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public Vector4 GetVector(int id) => m_props.TryGetValue(id, out object v) && v is Vector4 f ? f : (v is Color c ? (Vector4)c : Vector4.zero);
        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
        public Color GetColor(int id) => m_props.TryGetValue(id, out object v) && v is Color c ? c : (v is Vector4 f ? (Color)f : Color.clear);
        public Texture GetTexture(int id) => m_props.TryGetValue(id, out object v) ? v as Texture : null;

        internal void CopyFrom(MaterialPropertyBlock o)
        {
            m_props.Clear();
            foreach (var kv in o.m_props) m_props[kv.Key] = kv.Value;
        }
    }
}
