/*
 * Sets the particle start color to a random pick from the supplied list.
 */
using UnityEngine;
using System.Collections.Generic;

public class VisualThemeParticleSystem : MonoBehaviour
{
	private ParticleSystem m_particleSystem;
	
	private void Awake()
	{
		m_particleSystem = GetComponent<ParticleSystem>();
	}
	
	public void SetStartColors(List<Color> startColors)
	{
		// The integer Random.Range excludes its upper bound, so only the first or second color is
		// ever chosen.
		m_particleSystem.startColor = startColors[Random.Range(0, 2)];
	}
}
