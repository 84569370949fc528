/*
 * Plays the feedback for a linked group of items: Start hooks the group processor's events so each
 * grouped item runs its stroke animation, and a dropped item triggers ShowNumberAnimation, which
 * spawns particles, shows the chain text, may pop up the chain length sized by
 * m_chainLengthScales, and plays a chain sound scaled by length.
 */
using UnityEngine;
using System;
using Fabric;

[RequireComponent(typeof(ModifiedItemGroupsProcessor))]
public class StrokeAnimation : MonoBehaviour
{
	[SerializeField]
	private GameObject		m_strokeNumber;
	[SerializeField]
	private GameObject		m_strokeParticles;
	[SerializeField]
	private LongChainText		m_longChainText;
	[Serializable] public class LengthScale
	{
		public int chainlLength;
		public float scale;
	}
	[SerializeField]
	private LengthScale[]		m_chainLengthScales;

	private EdgeToEdgeBonus m_edgeToEdgeBonus;

	void Start ()
	{
		ModifiedItemGroupsProcessor groupsProcessor = GetComponent<ModifiedItemGroupsProcessor>();
		groupsProcessor.OnItemInGroup += (item) => 
		{
			item.StrokeAnimation();
		};
		groupsProcessor.OnDroppedItemInGroup += (cellIndex, groupLength) => 
		{
			ShowNumberAnimation(cellIndex, groupLength);
		};
		m_edgeToEdgeBonus = GetComponent<EdgeToEdgeBonus>();
	}

	LengthScale GetLengthScale(int len)
	{
		// The first entry in array order whose chainlLength is at least len wins, otherwise the
		// last: with thresholds 3, 6, 10, a length of 5 picks 6 and 12 picks 10. The array needs
		// at least one entry.
		int lenIndex = m_chainLengthScales.Length - 1;
		for(int i = 0; i < m_chainLengthScales.Length; ++i)
		{
			if(len <= m_chainLengthScales[i].chainlLength)
			{
				lenIndex = i;
				break;
			}
		}
		return m_chainLengthScales[lenIndex];
	}

	void ShowNumberAnimation(int cellIndex, int groupLength)
	{
		if("FallItems".Equals(LevelManager.Instance.CurrentStateName)) return;
		Vector3 middle = LevelManager.Instance.Grid.GetCellCenter(cellIndex);

		GameObject res = CFX_SpawnSystem.GetNextObject(m_strokeParticles);
		res.transform.position = middle;
		res.particleSystem.Play();

		ItemStateParams itemStateParams = LevelManager.Instance.Grid[cellIndex].GetCellItem<LinkableItem>().GetComponent<ItemStateParams>();
		m_longChainText.Show(groupLength, itemStateParams.BurnMiddlePosition);
		
		if(m_strokeNumber != null)
		{
			// The number is skipped while an edge-to-edge bonus animation is due.
			if(m_edgeToEdgeBonus == null || !m_edgeToEdgeBonus.NeedShowAnimation)
			{
				Vector3 itemPos = middle;
				res = CFX_SpawnSystem.GetNextObject(m_strokeNumber);
				res.transform.position = itemPos;
				res.transform.rotation = Quaternion.identity;
				LengthScale lengthScale = GetLengthScale(groupLength);
				TextMesh tm = res.transform.FindChild("Text").GetComponent<TextMesh>();
				tm.characterSize = lengthScale.scale;
				tm.text = groupLength.ToString();
				res.GetComponent<Animation>().Play(PlayMode.StopAll);
			}
		}

		// Lengths are clamped to 2..20 then divided by 20: 5 gives 0.25, 1 gives 0.1, 30 gives 1.
		float chainScale = Mathf.Clamp(groupLength, 2, 20) / 20.0f;
		Fabric.EventManager.Instance.SetParameter("Play/Game/Item/Chained", "ChainScale", chainScale);
		Fabric.EventManager.Instance.PostEvent("Play/Game/Item/Chained");
	}
}
