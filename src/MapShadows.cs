/*
 * Switches off shadow casting on the required Light component as soon as the object wakes.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class MapShadows : MonoBehaviour
{
	private Light m_light;

	private void Awake()
	{
		m_light = GetComponent<Light>();
		m_light.shadows = LightShadows.None;
		EnableShadowsForiOS();
	}

	private void EnableShadowsForiOS()
	{
	}
}
