using UnityEngine;
using UnityEngine.UI;

public class ProductButtonBase : MonoBehaviour
{
    [SerializeField]
    private Text m_name;
    [SerializeField]
    private Text m_coins;
    [SerializeField]
    private Text m_price;

    private PaymentService.Product m_product;

    public void Init(PaymentService.Product product)
    {
        m_product = product;
        gameObject.SetActive(product != null);
        Refresh();
    }

    public void Refresh()
    {
        if (m_product == null)
        {
            return;
        }
        GameConfig.IapProductInfo info = GameConfig.Instance.GetIapProductInfo(m_product.ProductId);
        m_name.text = m_product.Name;
        m_coins.text = info != null ? info.coins.ToString() : string.Empty;
        m_price.text = m_product.Price;
    }

    // The store's answer comes to the payment service; a refused purchase is shown here.
    public void OnBuy()
    {
        PopupManager manager = SingletonMonoBehaviour<PopupManager>.Instance;
        manager.ShowProcessingPurchaseOverlay();
        if (!PaymentManager.Instance.PaymentService.PurchaseProduct(m_product.ProductId))
        {
            manager.HideProcessingPurchaseOverlay();
            PopupGenericError popup = manager.GetPopup<PopupGenericError>();
            popup.UpdateModel(PopupGenericError.Mode.OtherError, "TID_PURCHASE_FAILED");
            popup.Open();
        }
    }
}
