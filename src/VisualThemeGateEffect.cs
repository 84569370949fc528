/*
 * Tints this renderer's material with the inspector-set gate color at Awake.
 */
using UnityEngine;

public class VisualThemeGateEffect : MonoBehaviour
{
	[SerializeField]
	private Color m_gateEffectTintColor;
	
	private void Awake()
	{
		renderer.material.SetColor("_TintColor", m_gateEffectTintColor);
	}
}
