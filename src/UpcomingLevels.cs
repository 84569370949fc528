/*
 * Sets the alpha of this renderer's _TintColor to m_alphaValue at Awake, keeping its RGB.
 */
using UnityEngine;

public class UpcomingLevels : MonoBehaviour
{
	private Color m_newColor;
	[SerializeField]
	private float m_alphaValue = 1.0f;
	
	private void Awake()
	{
		m_newColor = renderer.material.GetColor ("_TintColor");
		m_newColor.a = m_alphaValue;
		renderer.material.SetColor ("_TintColor", m_newColor);
	}
}
