// Stand-in for the cloud SDK's billing (Payment, ServicePayment, CatalogProducts, WalletVouchers).
// Nothing is ever paid here unless a test itself calls ServicePayment.SetPaidByTest(true).
using System;
using System.Collections.Generic;

namespace Ralriro
{
    public class Payment
    {
        public enum ErrorStatus { Success, Error, NotInitialized }
        public enum ProductType { Consumable, NonConsumable, Subscription }

        public class Product
        {
            internal string m_id, m_name, m_description, m_price, m_currencyCode;
            internal ProductType m_type;
            internal double m_referencePrice;
            internal StringDict m_clientData = new StringDict();

            public string GetId() { return m_id; }
            public ProductType GetProductType() { return m_type; }
            public string GetName() { return m_name; }
            public string GetDescription() { return m_description; }
            public string GetPrice() { return m_price; }
            public double GetReferencePrice() { return m_referencePrice; }
            public string GetCurrencyCode() { return m_currencyCode; }
            public StringDict GetClientData() { return m_clientData; }
        }

        public class Info
        {
            public enum PurchaseStatus { PurchasePending, PurchaseSucceeded, PurchaseFailed }

            internal string m_productId, m_receiptId;
            internal PurchaseStatus m_status;

            public string GetProductId() { return m_productId; }
            public string GetReceiptId() { return m_receiptId; }
            public PurchaseStatus GetStatus() { return m_status; }
        }

        public class Voucher
        {
        }
    }

    public class CatalogProducts : List<Payment.Product>
    {
    }

    public class WalletVouchers : List<Payment.Voucher>
    {
    }

    public class ServicePayment : Payment
    {
        // Default unpaid. Only a test's own call may set it; nothing in the stand-ins or the game flips it.
        public static bool PaidByTest { get; private set; }

        public static void SetPaidByTest(bool paid) { PaidByTest = paid; }

        public ServicePayment() { }

        public string GetProviderName() { return "StandInStore"; }

        public void Initialize(Action<string> onSuccess, Action<int, string> onError, Action<Info> onPurchaseProgress)
        {
            throw new NotImplementedException();
        }

        public CatalogProducts GetCatalog() { throw new NotImplementedException(); }

        public ErrorStatus PurchaseProduct(Product product, Action<Info> onSuccess, Action<int, Info> onError)
        {
            throw new NotImplementedException();
        }

        public void FetchWallet(Action<string> onSuccess, Action<int, string> onError) { throw new NotImplementedException(); }

        public WalletVouchers GetVouchers() { throw new NotImplementedException(); }
    }
}
