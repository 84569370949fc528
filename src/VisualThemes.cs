using System.Collections.Generic;
using UnityEngine;

// The map's look by episode (one VisualTheme each): the level buttons' base texture, and the background, light and
// star particles, blended to a theme when the camera crosses into its episode.
public class VisualThemes : MonoBehaviour
{
    [SerializeField]
    private List<VisualTheme> m_themes = new List<VisualTheme>();
    [SerializeField]
    private VisualThemeBackground m_background = null;
    [SerializeField]
    private VisualThemeLight m_light = null;
    [SerializeField]
    private VisualThemeParticleSystem m_stars = null;

    private VisualTheme m_current;

    private void Start()
    {
        Apply(m_themes[GetEpisodeBasedOnLastPlayedLevel(SingletonMonoBehaviour<GameManager>.Instance.LastPlayedLevelIndex)]);
    }

    public int GetEpisodeBasedOnLastPlayedLevel(int levelIndex)
    {
        return Mathf.Min(SingletonMonoBehaviour<GameManager>.Instance.MainLevelsBranch.GetEpisodeIndexByLevelIndex(levelIndex), m_themes.Count - 1);
    }

    public Texture GetLevelBaseElementTexture(int levelIndex)
    {
        return m_themes[GetEpisodeBasedOnLastPlayedLevel(levelIndex)].GetLevelBaseElementTexture();
    }

    public void Apply(VisualTheme theme)
    {
        if (theme == m_current)
        {
            return;
        }
        Texture from = m_current != null ? m_current.GetBackgroundBlendToTexture() : theme.GetBackgroundBlendToTexture();
        m_background.Blend(from, theme.GetBackgroundBlendToTexture(), true, true);
        m_light.BlendColor(theme.GetLightColor());
        m_stars.SetStartColors(new List<Color> { theme.GetStarParticlesStartColor(), theme.GetStarParticlesEndColor() });
        m_current = theme;
    }
}
