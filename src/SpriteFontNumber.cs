using System;
using UnityEngine;

// A number drawn with a bitmap (sprite) font, fading in and out.
public class SpriteFontNumber : MonoBehaviour
{
    public void SetText(string text)
    {
        throw new NotImplementedException();
    }

    public void ResetAlpha()
    {
        throw new NotImplementedException();
    }

    public void Alpha(float targetAlpha, float time, Action onComplete)
    {
        throw new NotImplementedException();
    }
}
