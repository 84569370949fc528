using UnityEngine;

// A piece of a broken mirror: it shrinks while it flies to the challenge icon, where the first piece flashes.
public class MirrorFragment : MonoBehaviour
{
    [SerializeField]
    private GameObject m_targetEffect;
    [SerializeField]
    private float m_shrinkTime = 1f;

    public void Animate()
    {
        LeanTween.scale(gameObject, transform.localScale * 0.5f, m_shrinkTime);
    }

    public void PlayEffectOnTarget(Vector3 target, float delay)
    {
        LeanTween.delayedCall(gameObject, delay, () =>
        {
            GameObject effect = CFX_SpawnSystem.GetNextObject(m_targetEffect, true);
            effect.transform.position = target;
            effect.GetComponent<ParticleSystem>().Play(true);
        });
    }
}
