/*
 * Loads a scene additively while the collider tagged LoaderCameraBox overlaps this trigger, and
 * destroys it when that box leaves. Entering loads asynchronously at low background priority. A
 * MapFocusChangedImmediately event loads synchronously if the two boxes already overlap.
 * m_isLoading and m_instance keep either path from loading twice.
 */
using System.Collections;
using UnityEngine;

public class MapWorldLoadingTrigger : MonoBehaviour
{
	[SerializeField]
	private string m_worldPrefabName;

	private GameObject m_instance;

	private bool m_isLoading;

	private void Awake()
	{
		EventManager.Connect(Events.MapFocusChangedImmediately, ForceLoad);
	}

	private void OnDestroy()
	{
		EventManager.Disconnect(Events.MapFocusChangedImmediately, ForceLoad);
	}

	private void ForceLoad()
	{
		GameObject gameObject = GameObject.FindGameObjectWithTag("LoaderCameraBox");
		if (gameObject != null && !m_isLoading)
		{
			BoxCollider component = gameObject.GetComponent<BoxCollider>();
			BoxCollider component2 = GetComponent<BoxCollider>();
			if (component2.bounds.Intersects(component.bounds))
			{
				StartCoroutine(LoadWorld());
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "LoaderCameraBox")
		{
			StartCoroutine(LoadWorldAsync());
		}
	}

	private IEnumerator LoadWorld()
	{
		if (m_instance == null && !m_isLoading)
		{
			m_isLoading = true;
			Application.LoadLevelAdditive(m_worldPrefabName);
			// The additive load takes effect on the next frame, so the lookup waits one frame.
			yield return null;
			// Looks the world up by the scene name; if no object has that name, m_instance stays
			// null and a later trigger can load it again.
			m_instance = GameObject.Find(m_worldPrefabName);
			m_isLoading = false;
		}
	}

	private IEnumerator LoadWorldAsync()
	{
		if (m_instance == null && !m_isLoading)
		{
			m_isLoading = true;
			Application.backgroundLoadingPriority = ThreadPriority.Low;
			AsyncOperation req = Application.LoadLevelAdditiveAsync(m_worldPrefabName);
			while (!req.isDone)
			{
				yield return null;
			}
			Application.backgroundLoadingPriority = ThreadPriority.Normal;
			m_instance = GameObject.Find(m_worldPrefabName);
			m_isLoading = false;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "LoaderCameraBox")
		{
			if ((bool)m_instance)
			{
				UnityEngine.Object.Destroy(m_instance);
				m_instance = null;
			}
			// Unused assets are released 0.1 s after the instance is destroyed.
			LeanTween.delayedCall(0.1f, delegate(object obj)
			{
				Resources.UnloadUnusedAssets();
			});
		}
	}

	private void OnDrawGizmos()
	{
		BoxCollider component = GetComponent<BoxCollider>();
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(base.transform.TransformPoint(component.center), component.size);
	}
}
