using System;
using UnityEngine;

// The map's visual themes by episode.
public class VisualThemes : MonoBehaviour
{
    public int GetEpisodeBasedOnLastPlayedLevel(int levelIndex)
    {
        throw new NotImplementedException();
    }

    public Texture GetLevelBaseElementTexture(int levelIndex)
    {
        throw new NotImplementedException();
    }
}
