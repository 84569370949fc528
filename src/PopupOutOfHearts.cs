using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupOutOfHearts : PopupBase
{
    public enum Mode
    {
        OutOfHearts,
        RefillHearts
    }

    [SerializeField]
    private Text m_title;
    [SerializeField]
    private Text m_timer;
    [SerializeField]
    private Text m_price;

    private Mode m_mode;
    private Action m_continueAction;
    private Action m_mainActionCloseOnly;

    private GameConfig.ItemProductInfo Product
    {
        get { return GameConfig.Instance.GetItemProductInfoByItemType(GameConfig.ItemTypes.Hearts); }
    }

    public void UpdateMode(Mode mode)
    {
        m_mode = mode;
    }

    public void UpdateModel(Action continueAction, Action mainActionCloseOnly)
    {
        m_continueAction = continueAction;
        m_mainActionCloseOnly = mainActionCloseOnly;
    }

    protected override void UpdateView()
    {
        base.UpdateView();
        m_title.text = Localizer.Instance.Resolve(m_mode == Mode.OutOfHearts ? "TID_OUT_OF_HEARTS" : "TID_REFILL_HEARTS").translation;
        m_price.text = Product.priceHardCoins.ToString();
        m_timer.text = HudTop.TimeTillNextHeart();
    }

    protected override void Update()
    {
        base.Update();
        if (IsOpened())
        {
            m_timer.text = HudTop.TimeTillNextHeart();
        }
    }

    // Refilling the hearts costs coins; then the caller's continue action runs.
    public void OnRefill()
    {
        GameConfig.ItemProductInfo product = Product;
        Buy(product.priceHardCoins, product.itemProductId, 0,
            () => HandleNotEnoughCoins(product.priceHardCoins, null),
            () =>
            {
                SingletonMonoBehaviour<Inventory>.Instance.RefillSoftLives();
                Close(m_continueAction);
            },
            HandleGenericError);
    }

    public void OnClose()
    {
        Close(m_mainActionCloseOnly);
    }
}
