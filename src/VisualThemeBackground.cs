/*
 * Cross-fades a background material between a base texture and a blend-to texture by tweening its
 * _Blend float. BlendOne steps one theme at a time over 1 s, and Blend sets either texture and
 * tweens over 0.5 s. Each call cancels any running tween on this object first, so two fades never
 * fight over _Blend.
 */
using UnityEngine;

public class VisualThemeBackground : MonoBehaviour
{
	private float m_blendValue;
	private Material m_instanceMaterial;
	
	private void Awake()
	{
		// Reading renderer.material gives this renderer its own material instance, which OnDestroy
		// releases.
		m_instanceMaterial = renderer.material;
	}
	
	private void OnDestroy()
	{
		Destroy(m_instanceMaterial);
	}
	
	public void BlendOne(Texture blendToTexture, bool movingForward)
	{
		if(movingForward == true)
		{
			// Moving forward, the old blend-to texture becomes the base and the new one the
			// target, with the fade running 0 to 1. Moving back only fades 1 to 0, showing the
			// base.
			renderer.material.SetTexture("_BaseMain", renderer.material.GetTexture("_BlendToMain"));
			renderer.material.SetTexture("_BlendToMain", blendToTexture);
			m_blendValue = 0;
			renderer.material.SetFloat("_Blend", m_blendValue);
			LeanTween.cancel(gameObject);
			LeanTween.value(gameObject, UpdateBlendValue,  m_blendValue, 1.0f, 1);
		}
		else
		{
			m_blendValue = 1;
			renderer.material.SetFloat("_Blend", m_blendValue);
			LeanTween.cancel(gameObject);
			LeanTween.value(gameObject, UpdateBlendValue,  m_blendValue, 0, 1);
		}
	}

	public void Blend(Texture baseMain, Texture blendToTexture, bool increaseBlendValue, bool resetBlendValue)
	{
		LeanTween.cancel(gameObject);
		if (baseMain != null)
		{
			renderer.material.SetTexture("_BaseMain", baseMain);
		}
		if (blendToTexture != null)
		{
			renderer.material.SetTexture("_BlendToMain", blendToTexture);
		}
		// Without a reset, the fade continues from the material's current _Blend value.
		m_blendValue = renderer.material.GetFloat("_Blend");
		if (resetBlendValue)
		{
			if (increaseBlendValue)
			{
				m_blendValue = 0;
			}
			else
			{
				m_blendValue = 1;
			}
			renderer.material.SetFloat("_Blend", m_blendValue);
		}

		if (increaseBlendValue)
		{
			LeanTween.value(gameObject, UpdateBlendValue,  m_blendValue, 1.0f, 0.5f);
		}
		else
		{
			LeanTween.value(gameObject, UpdateBlendValue,  m_blendValue, 0, 0.5f);
		}
	}
	
	private void UpdateBlendValue(float value)
	{
		renderer.material.SetFloat("_Blend", value);
	}
}
