using System.Collections.Generic;
using UnityEngine;

// The level buttons' base texture by episode, for a map without theme blending.
public class VisualThemesMap : MonoBehaviour
{
    [SerializeField]
    private List<Texture> m_levelBaseElementTextures = new List<Texture>();

    public Texture GetLevelBaseElementTexture(int levelIndex)
    {
        int episode = SingletonMonoBehaviour<GameManager>.Instance.MainLevelsBranch.GetEpisodeIndexByLevelIndex(levelIndex);
        return m_levelBaseElementTextures[Mathf.Min(episode, m_levelBaseElementTextures.Count - 1)];
    }
}
