using System;
using UnityEngine;

public class FlyingReward : MonoBehaviour
{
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

    public void PlayEffectOnTarget(Vector3 target, float duration)
    {
        throw new NotImplementedException();
    }
}
