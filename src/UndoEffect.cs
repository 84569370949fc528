/*
 * Fades this object's material from opaque to clear over m_duration seconds after Run activates
 * it, then deactivates itself.
 */
using UnityEngine;

public class UndoEffect : MonoBehaviour
{
	private Material m_material;
	private float m_elapsed;

	[SerializeField]
	private float m_duration = 1f;

	#region Unity stuff
	private void Awake()
	{
		// sharedMaterial is the asset itself, so the fade shows on every renderer using it.
		m_material = renderer.sharedMaterial;
	}
	#endregion

	#region API
	public void Run()
	{
		m_elapsed = 0f;
		gameObject.SetActive(true);
	}
	#endregion

	#region Animation
	private void Update()
	{
		m_elapsed += Time.deltaTime;
		float a = Mathf.Clamp01(m_elapsed / m_duration);
		Color col = m_material.color;
		col.a = 1f - a;
		m_material.color = col;

		if (m_elapsed > m_duration)
		{
			gameObject.SetActive(false);
		}
	}
	#endregion
}
