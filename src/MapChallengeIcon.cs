/*
 * Each setter assigns one of five serialized materials to this object's renderer, one material per
 * challenge kind. Callers choose the icon by calling the matching setter, and the last call made
 * wins.
 */
using UnityEngine;

public class MapChallengeIcon : MonoBehaviour
{
	[SerializeField]
	private Material m_scoreChallengeMaterial = null;

	[SerializeField]
	private Material m_mirrorChallengeMaterial = null;

	[SerializeField]
	private Material m_treasureboxChallengeMaterial = null;

	[SerializeField]
	private Material m_heroChallengeMaterial = null;

	[SerializeField]
	private Material m_broochChallengeMaterial = null;

	public void SetScore()
	{
		renderer.material = m_scoreChallengeMaterial;
	}

	public void SetMirror()
	{
		renderer.material = m_mirrorChallengeMaterial;
	}

	public void SetTreasurebox()
	{
		renderer.material = m_treasureboxChallengeMaterial;
	}

	public void SetHeroChallenge()
	{
		renderer.material = m_heroChallengeMaterial;
	}

	public void SetBrooch()
	{
		renderer.material = m_broochChallengeMaterial;
	}
}
