/*
 * Posts its Fabric event when an object tagged MainCamera enters this trigger. If m_stopOnExit is
 * set, it also posts a StopSound action for the same event when that object leaves.
 */
using UnityEngine;

public class MapMusicTrigger : MonoBehaviour
{
	[SerializeField]
	private string m_fabricEventName = null;

	[SerializeField]
	private bool m_stopOnExit = false;

	private void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("MainCamera"))
		{
            Fabric.EventManager.Instance.PostEvent(m_fabricEventName);
		}
	}

	private void OnTriggerExit(Collider other)
	{
        if (m_stopOnExit)
        {
            if (other.gameObject.CompareTag("MainCamera"))
            {
                Fabric.EventManager.Instance.PostEvent(m_fabricEventName, Fabric.EventAction.StopSound);
            }
        }
	}
}
