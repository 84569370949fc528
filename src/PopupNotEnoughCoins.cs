using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupNotEnoughCoins : PopupBase
{
    [SerializeField]
    private Text m_missingCoinsText;
    [SerializeField]
    private Transform m_productContainer;

    private int m_missingCoins;
    private PaymentService.Product m_product;
    private Action m_then;
    private GameObject m_productButton;

    public void UpdateModel(int missingCoins, PaymentService.Product product, Action then = null)
    {
        m_missingCoins = missingCoins;
        m_product = product;
        m_then = then;
    }

    protected override void UpdateView()
    {
        base.UpdateView();
        m_missingCoinsText.text = string.Format(Localizer.Instance.Resolve("TID_NOT_ENOUGH_COINS").translation, m_missingCoins);
        if (m_productButton != null)
        {
            Destroy(m_productButton);
        }
        m_productButton = m_product != null ? SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupShop>().InstantiateStandaloneProductButton(m_product, m_productContainer) : null;
    }

    protected override void OnEnterOpened(FSM.State state)
    {
        base.OnEnterOpened(state);
        EventManager.Connect<EventCoinsPurchased>(OnCoinsPurchased);
    }

    protected override void OnExitOpened(FSM.State state)
    {
        base.OnExitOpened(state);
        EventManager.Disconnect<EventCoinsPurchased>(OnCoinsPurchased);
    }

    void OnCoinsPurchased(EventCoinsPurchased e)
    {
        Close(m_then);
    }

    public void OnShop()
    {
        Close(() =>
        {
            PopupShop shop = SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupShop>();
            shop.UpdateModel(m_then, m_then);
            shop.Open();
        });
    }

    public void OnClose()
    {
        Close(m_then);
    }
}
