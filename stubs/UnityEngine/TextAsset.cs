// Stand-in for Unity's UnityEngine.TextAsset (engine not available here).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        public TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }

        public string text => Encoding.UTF8.GetString(m_bytes);
        public byte[] bytes => m_bytes;
        public override string ToString() => text;
    }
}
