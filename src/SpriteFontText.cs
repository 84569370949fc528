using UnityEngine;

// A text drawn with a bitmap (sprite) font.
public class SpriteFontText : MonoBehaviour
{
    [SerializeField]
    private string m_text = string.Empty;
    [SerializeField]
    private Color m_color = Color.white;

    public string Text { get { return m_text; } set { m_text = value; } }
    public Color Color { get { return m_color; } set { m_color = value; } }
}
