/*
 * Tracks which visual-theme trigger the camera last passed and whether it is moving forward along
 * Z. AreWeChangingTexture uses both to classify a newly entered trigger by its list position.
 * Start seeds the latest trigger from the episode of the last played level, or the next one if
 * that level is not the last.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class VisualThemeController : MonoBehaviour
{
	public enum TriggerEnterCases
	{
		LaterOnSpline = 0,
		SameAndMovingForward = 1,
		SameAndMovingBack = 2,
		BeforeOnSpline = 3,
		Default = 4
	};
	[SerializeField]
	private List<VisualThemeTrigger> m_visualThemeTriggers;
	
	/// <summary>
	/// Starts null; if still null, IndexOf yields -1, so any listed trigger entered counts as
	/// LaterOnSpline.
	/// </summary>
	private VisualThemeTrigger m_latestTriggerEntered;
	private float m_zPrevValue;
	private bool m_movingForward;
	
	private void Start()
	{
		if (m_latestTriggerEntered == null)
		{
			int lastLevelEzPlayedOn = SingletonMonoBehaviour<GameManager>.Instance.LastPlayedLevelIndex;
			if (SingletonMonoBehaviour<GameManager>.Instance.IsLastLevel(lastLevelEzPlayedOn))
			{
				SetLatestTriggerEnteredBasedOnLastPlayedLevel(lastLevelEzPlayedOn);
			}
			else
			{
				SetLatestTriggerEnteredBasedOnLastPlayedLevel(lastLevelEzPlayedOn+1);
			}
		}
	}
	
	public void SetLatestTriggerEnteredBasedOnLastPlayedLevel(int lastPlayedLevelIndex)
	{
		int episodeWeBelongTo = SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.VisualThemes.GetEpisodeBasedOnLastPlayedLevel(lastPlayedLevelIndex);
		m_latestTriggerEntered = m_visualThemeTriggers[episodeWeBelongTo];
	}
	
	private void Update()
	{
		// Forward means Z grew since the previous frame; a stationary frame counts as moving back.
		if(m_zPrevValue < gameObject.transform.position.z)
		{
			m_movingForward = true;
		}
		else
		{
			m_movingForward = false;
		}
		m_zPrevValue = gameObject.transform.position.z;
	}
	 
	/// <summary>
	/// Compares list positions of the latest and entered triggers. For example, latest 2 and
	/// entered 3 gives LaterOnSpline, and entered 1 gives BeforeOnSpline. Equal positions are split
	/// by the direction from Update. The entered trigger becomes the latest in each returned case
	/// except Default.
	/// </summary>
	public TriggerEnterCases AreWeChangingTexture(VisualThemeTrigger triggerEntered)
	{
		int indexOfLatestTrigger = m_visualThemeTriggers.IndexOf(m_latestTriggerEntered);
		int indexOfTriggerEntered = m_visualThemeTriggers.IndexOf(triggerEntered);
		
		if (indexOfLatestTrigger < indexOfTriggerEntered)
		{
			m_latestTriggerEntered = triggerEntered; 
			return TriggerEnterCases.LaterOnSpline;
		} 
		else if (indexOfLatestTrigger == indexOfTriggerEntered && m_movingForward)
		{
			m_latestTriggerEntered = triggerEntered;
			return TriggerEnterCases.SameAndMovingForward;
		}
		else if (indexOfLatestTrigger == indexOfTriggerEntered && !m_movingForward)
		{
			m_latestTriggerEntered = triggerEntered;
			return TriggerEnterCases.SameAndMovingBack;
		}
		else if (indexOfLatestTrigger > indexOfTriggerEntered)
		{
			m_latestTriggerEntered = triggerEntered;
			return TriggerEnterCases.BeforeOnSpline;
		}
		
		return TriggerEnterCases.Default;
	}
	
	public bool IsCameraMovingForward()
	{
		return m_movingForward;
	}
}
