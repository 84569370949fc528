/*
 * Holds an inspector-configured map path and exposes its node transforms, its resolution as
 * SplineSlices, and the item holder as ItemsRoot.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapSpline : MonoBehaviour
{
	[SerializeField]
	private GameObject m_splineNodePrefab;

	[SerializeField]
	private Transform m_splineNodesRoot;

	[SerializeField]
	private List<Transform> m_splineNodes;

	[SerializeField]
	private int m_splineResolution;

	[SerializeField]
	private GameObject m_levelComponent;

	[SerializeField]
	private GameObject m_itemHolder;

	[SerializeField]
	private float m_componentDistance = 1f;

	public List<int> m_gateDistances = new List<int>();

	public int SplineSlices
	{
		get
		{
			return m_splineResolution;
		}
	}

	public List<Transform> Nodes
	{
		get
		{
			return m_splineNodes;
		}
	}

	public Transform ItemsRoot
	{
		get
		{
			return m_itemHolder.transform;
		}
	}
}
