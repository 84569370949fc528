/*
 * Shows one rank reward either as an item icon with an amount or as a coin amount, switching which
 * of the two child objects is active. SetRankRewardInfo also keeps the reward data so RewardInfo
 * can return it later.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarTrackRewardItemUI : MonoBehaviour
{
    #region fields

    #pragma warning disable 0649 // Warns on fields assigned by using the Inspector

    [SerializeField] private GameObject m_rewardItemGO = null;
    [SerializeField] private Text m_rewardItemText = null;
    [SerializeField] private Image m_rewardIcon = null;
    [SerializeField] private Image m_amountImage = null; // The "x" part of amount text

    [SerializeField] private GameObject m_coinItemGO = null;
    [SerializeField] private Text m_coinAmountText = null;

    #pragma warning restore 0649

    [SerializeField] private GameConfig.RankRewardInfo m_rankRewardInfo;

    #endregion fields

    #region properties
    public GameConfig.RankRewardInfo RewardInfo { get { return m_rankRewardInfo; } }
    #endregion

    #region public interface

    /// <summary>
    /// The sprite comes from the caller and is not derived from rewardInfo.
    /// </summary>
    public void SetRankRewardInfo(GameConfig.RankRewardInfo rewardInfo, Sprite sprite)
    {
        m_rankRewardInfo = rewardInfo;
        m_rewardItemGO.SetActive(true);
        m_coinItemGO.SetActive(false);

        // Collecting icon from inventoryitem data
        m_rewardIcon.sprite = sprite;

        // Replace text with new reward amount
        switch (rewardInfo.itemType)
        {
            case GameConfig.ItemTypes.Prismatic:
            case GameConfig.ItemTypes.GoldenHammer:
            case GameConfig.ItemTypes.MidasTouch:
                m_rewardItemText.text = "x" + rewardInfo.count;
                m_amountImage.enabled = true;
                break;
            case GameConfig.ItemTypes.ExtraLife:
                m_rewardItemText.text = string.Empty;
                m_amountImage.enabled = false;
                break;
        }
    }

    /// <summary>
    /// Leaves m_rankRewardInfo untouched, so RewardInfo still returns the last rank reward set.
    /// </summary>
    public void SetCoinReward(int amount)
    {
        m_rewardItemGO.SetActive(false);
        m_coinItemGO.SetActive(true);

        m_coinAmountText.text = amount.ToString();
    }

    #endregion public interface
}
