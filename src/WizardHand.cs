/*
 * Keeps a hand object and the transforms it moves between; Awake records the hand's starting local
 * rotation so ResetHandWizard can return it to the start point with that rotation and unit scale.
 */
using UnityEngine;

public class WizardHand : MonoBehaviour 
{
	[SerializeField] private GameObject m_hand;
	[SerializeField] private Transform m_positionFrom;
	[SerializeField] private Transform m_positionTo;

	[SerializeField] private Vector3 m_rotationAtEnd;
	[SerializeField] private float m_scaleAtEnd = 0.5f;
	[SerializeField] private float m_animationTime = 0.5f;
	[SerializeField] private LeanTweenType m_easing;

	private Vector3 m_originalLocalEulerAngles;

	void Awake()
	{
		m_originalLocalEulerAngles = m_hand.transform.localEulerAngles;
	}

	private void ResetHandWizard()
	{
		m_hand.transform.position = m_positionFrom.position;
		m_hand.transform.localEulerAngles = m_originalLocalEulerAngles;
		m_hand.transform.localScale = Vector3.one;
	}
}
