/*
 * Animates a material's texture offset each frame by sampling a looping curve and scaling it by
 * uvAnimationRate.
 */
using UnityEngine;

public class ScrollingUVs : MonoBehaviour
{
	public int materialIndex;

	public Vector2 uvAnimationRate = new Vector2(1f, 0f);

	public string textureName = "_MainTex";

	public AnimationCurve m_animCurve = new AnimationCurve();

	public float m_curveTime = 1f;

	private Vector2 uvOffset = Vector2.zero;

	private float m_elapsed;

	private void Start()
	{
		m_elapsed = 0f;
	}

	private void LateUpdate()
	{
		if (m_curveTime <= 0f)
		{
			m_curveTime = 0.001f;
		}
		m_elapsed += Time.deltaTime;
		// Wraps time into one period: with m_curveTime 2 and 2.5 s elapsed, the curve is read at
		// 0.25.
		m_elapsed %= m_curveTime;
		uvOffset = m_animCurve.Evaluate(m_elapsed / m_curveTime) * uvAnimationRate;
		if (base.renderer.enabled)
		{
			base.renderer.materials[materialIndex].SetTextureOffset(textureName, uvOffset);
		}
	}
}
