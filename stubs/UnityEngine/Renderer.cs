// Stand-in for Unity's UnityEngine.Renderer, SpriteRenderer and MeshRenderer (engine not available here).
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];
        bool m_instanced;
        MaterialPropertyBlock m_block;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public Bounds localBounds { get; set; } = new Bounds(Vector3.zero, new Vector3(1f, 1f, 0f));

        public bool isVisible => enabled && gameObject.activeInHierarchy;

        public Material sharedMaterial
        {
            get { return m_materials.Length > 0 ? m_materials[0] : null; }
            set
            {
                if (m_materials.Length == 0) m_materials = new Material[1];
                m_materials[0] = value;
                m_instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_materials.Clone(); }
            set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); m_instanced = false; }
        }

        // Like Unity, the first read makes this renderer's own copies of its shared materials.
        public Material material
        {
            get { return materials.Length > 0 ? m_materials[0] : null; }
            set { sharedMaterial = value; m_instanced = true; }
        }

        public Material[] materials
        {
            get
            {
                if (!m_instanced)
                {
                    if (m_materials.Length == 0) m_materials = new Material[] { new Material(Shader.Find("Standard")) };
                    for (int i = 0; i < m_materials.Length; i++)
                        m_materials[i] = m_materials[i] == null ? null : new Material(m_materials[i]);
                    m_instanced = true;
                }
                return (Material[])m_materials.Clone();
            }
            set { sharedMaterials = value; m_instanced = true; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock block)
        {
            if (block == null) { m_block = null; return; }
            m_block ??= new MaterialPropertyBlock();
            m_block.CopyFrom(block);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (m_block != null) dest.CopyFrom(m_block);
            else dest.Clear();
        }

        protected virtual Bounds GetLocalBounds() => localBounds;

        // World bounds: the local box through the transform.
        public Bounds bounds
        {
            get
            {
                Bounds lb = GetLocalBounds();
                Vector3 mn = lb.min, mx = lb.max;
                Bounds b = new Bounds(transform.TransformPoint(mn), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? mx.x : mn.x, (i & 2) != 0 ? mx.y : mn.y, (i & 4) != 0 ? mx.z : mn.z)));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        protected override Bounds GetLocalBounds() => sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
    }
}
