using UnityEngine;
using UnityEngine.UI;

// A booster of PopupRankReward that the flying rewards land on: it flashes and counts what arrived.
public class RankRewardBoosterImage : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem m_effect = null;
    [SerializeField]
    private Text m_counter = null;

    private int m_count;

    private void OnEnable()
    {
        m_count = 0;
        m_counter.text = string.Empty;
    }

    public void PlayEffect()
    {
        m_effect.Play();
    }

    public void IncreaseCounter()
    {
        m_count++;
        m_counter.text = "+" + m_count;
    }
}
