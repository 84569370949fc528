/*
 * Activates every object in m_objectToEnable when this component awakes.
 */
using UnityEngine;

public class MapLoader : MonoBehaviour
{
	public GameObject[] m_objectToEnable;

	private void Awake()
	{
		m_objectToEnable.ForEach(x => x.SetActive(true));
	}
}
