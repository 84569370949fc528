using UnityEngine;

public class FlyingReward : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem m_targetEffect = null;
    [SerializeField]
    private ParticleSystem m_secondaryEffect = null;

    private GameConfig.ItemTypes m_itemType;
    private bool m_isLastFlying;
    private bool m_showSecondaryEffect = true;

    public void SetItemType(GameConfig.ItemTypes itemType)
    {
        m_itemType = itemType;
    }

    public GameConfig.ItemTypes GetItemType()
    {
        return m_itemType;
    }

    public void SetLastFlying()
    {
        m_isLastFlying = true;
    }

    public bool GetLastFlying()
    {
        return m_isLastFlying;
    }

    public void SetShowSecondaryEffect(bool show)
    {
        m_showSecondaryEffect = show;
    }

    // The glow waits at the target for the flight to arrive there.
    public void PlayEffectOnTarget(Vector3 target, float duration)
    {
        m_targetEffect.transform.SetParent(null);
        m_targetEffect.transform.position = target;
        LeanTween.delayedCall(duration, () =>
        {
            m_targetEffect.Play();
            if (m_showSecondaryEffect)
            {
                m_secondaryEffect.Play();
            }
            Destroy(m_targetEffect.gameObject, 1f);
        });
    }
}
