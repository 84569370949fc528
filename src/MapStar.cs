/*
 * Shows a map star as empty or full by swapping its renderer's shared material. It also plays a
 * reward effect that flies a fragment from the star to the HUD stars counter.
 */
using System;
using UnityEngine;

public class MapStar : MonoBehaviour
{
	[SerializeField]
	private Material m_starEmpty;

	[SerializeField]
	private Material m_starFull;

	[SerializeField]
	private GameObject m_starAppearEffectPrefab;

	[SerializeField]
	private GameObject m_fragment;

	[SerializeField]
	private float m_fragmentOffsetZ = -0.1f;

	[SerializeField]
	private float m_fragmentScale = 0.5f;

	private void Awake()
	{
		SetStarEmpty();
	}

	public void SetStarFull()
	{
		base.renderer.sharedMaterial = m_starFull;
	}

	public void ShowParticleEffect()
	{
		UnityEngine.Object.Instantiate(m_starAppearEffectPrefab, base.transform.position, Quaternion.identity);
		CreateFlyingEffect(1);
	}

	public void SetStarEmpty()
	{
		base.renderer.sharedMaterial = m_starEmpty;
	}

	/// <summary>
	/// Spawns count clones at the star, nudged along Z, facing the main camera and scaled down.
	/// Each clone is tweened linearly over 0.25 s to the stars counter, converted from popup space
	/// to main-camera world space, with clone i delayed by 0.05 × i s.
	/// </summary>
	private void CreateFlyingEffect(int count)
	{
		if (m_fragment != null)
		{
			for (int i = 0; i < count; i++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(m_fragment, base.transform.position, Quaternion.identity) as GameObject;
				if (gameObject == null && i == 0)
				{
					break;
				}
				gameObject.SetActive(true);
				gameObject.transform.position = base.transform.position + Vector3.forward * m_fragmentOffsetZ;
				gameObject.transform.LookAt(LevelCameras.MainCamera.transform);
				gameObject.transform.localScale = Vector3.one * m_fragmentScale;
				Vector3 position = LevelCameras.WorldFromPopupsToMainPoint(SingletonMonoBehaviour<PopupManager>.Instance.HudTop.GetStarsCounterPosition());
				float num = 0.25f;
				float delay = 0.05f * (float)i;
				// Only the second clone also plays a heart effect, over half the flight time.
				if (i == 1)
				{
					gameObject.GetComponent<FlyingHeart>().PlayEffectOnTarget(position, num * 0.5f);
				}
				LeanTween.move(gameObject, position, num).setEase(LeanTweenType.linear).setDelay(delay)
					.setOnComplete((Action)delegate
					{
						// On arrival the clone is destroyed, a star is reported as added, and the
						// HUD heart effect plays.
						UnityEngine.Object.Destroy(gameObject);
						EventManager.SendSimpleEvent(Events.StarTrackStarAdded);
						SingletonMonoBehaviour<PopupManager>.Instance.HudTop.PlayEffectsHeart();
					});
			}
		}
	}
}
