// Stand-in for Unity's UnityEngine.TextMesh and Font (engine not available here).
namespace UnityEngine
{
    public class Font : Object
    {
    }

    public class TextMesh : Component
    {
        public Font font { get; set; }
        public string text { get; set; } = "";
        public float characterSize { get; set; } = 1f;
        public int fontSize { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
