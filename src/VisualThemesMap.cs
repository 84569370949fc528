using System;
using UnityEngine;

public class VisualThemesMap : MonoBehaviour
{
    public Texture GetLevelBaseElementTexture(int levelIndex)
    {
        throw new NotImplementedException();
    }
}
