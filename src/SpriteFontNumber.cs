using System;
using UnityEngine;

// A number drawn with a bitmap (sprite) font, fading in and out.
public class SpriteFontNumber : MonoBehaviour
{
    [SerializeField]
    private SpriteFontText m_text;

    public void SetText(string text)
    {
        m_text.Text = text;
    }

    public void ResetAlpha()
    {
        LeanTween.cancel(gameObject);
        m_text.Color = new Color(m_text.Color.r, m_text.Color.g, m_text.Color.b, 1f);
    }

    public void Alpha(float targetAlpha, float time, Action onComplete)
    {
        Color color = m_text.Color;
        LeanTween.value(gameObject, a => m_text.Color = new Color(color.r, color.g, color.b, a), color.a, targetAlpha, time).setOnComplete(onComplete);
    }
}
