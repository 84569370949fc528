public class PopupNotEnoughCoins : PopupBase
{
    private int m_missingCoins;
    private PaymentService.Product m_product;

    public void UpdateModel(int missingCoins, PaymentService.Product product)
    {
        m_missingCoins = missingCoins;
        m_product = product;
    }
}
