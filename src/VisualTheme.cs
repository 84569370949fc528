/*
 * Holds one theme's inspector-set textures and colors for the background, lights, star particles
 * and level bases. The getters return them unchanged.
 */
using UnityEngine;

public class VisualTheme : MonoBehaviour
{	
	[SerializeField]
	private Texture m_backgroundBlendTo;
	[SerializeField]
	private Color m_lightColor;
	[SerializeField]
	private Color m_specularColor;
	[SerializeField]
	private Color m_rimColor;
	[SerializeField]
	private Color m_starsParticlesStart;
	[SerializeField]
	private Color m_starsParticlesEnd;
	[SerializeField]
	private Texture m_levelBaseElementTexture;
	
	public Texture GetBackgroundBlendToTexture()
	{
		return m_backgroundBlendTo;
	}
	
	public Color GetLightColor()
	{
		return m_lightColor;
	}
	
	public Color GetSpecularColor()
	{
		return m_specularColor;
	}
	
	public Color GetRimColor()
	{
		return m_rimColor;
	}

    public Color GetStarParticlesStartColor()
    {
        return m_starsParticlesStart;
    }

    public Color GetStarParticlesEndColor()
    {
        return m_starsParticlesEnd;
    }
	
	public Texture GetLevelBaseElementTexture()
    {
        return m_levelBaseElementTexture;
    }
}
