using System;
using UnityEngine;
using UnityEngine.UI;

// Buys a booster for coins: it goes to the inventory, then the caller's action (e.g. using it) runs.
public class PopupBuyBooster : PopupBase
{
    [SerializeField]
    private Text m_name;
    [SerializeField]
    private Text m_description;
    [SerializeField]
    private Text m_price;
    [SerializeField]
    private Image m_boosterImage;

    private PuzzleData.BoosterId m_boosterId;
    private Action m_onBought;

    public void UpdateModel(PuzzleData.BoosterId boosterId, Action onBought = null)
    {
        m_boosterId = boosterId;
        m_onBought = onBought;
    }

    protected override void UpdateView()
    {
        base.UpdateView();
        m_name.text = PopupUtils.GetBoosterNameById(m_boosterId);
        m_description.text = PopupUtils.GetBoosterDescriptionById(m_boosterId);
        m_price.text = GameConfig.Instance.BoosterPrice(m_boosterId).ToString();
        m_boosterImage.sprite = PopupUtils.GetBoosterSpriteById(m_boosterId);
    }

    public void OnBuy()
    {
        GameConfig.ItemProductInfo product = GameConfig.Instance.GetItemProductInfoByBoosterId(m_boosterId);
        Action onBought = m_onBought;
        Buy(product.priceHardCoins, product.itemProductId, 0,
            () => HandleNotEnoughCoins(product.priceHardCoins, null),
            () =>
            {
                GameManager.Instance.ProsessGiveItem(product.itemType, product.count);
                Close(onBought);
            },
            HandleGenericError);
    }
}
