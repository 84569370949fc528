// Stand-in for the cloud SDK's billing (Payment, ServicePayment, CatalogProducts, WalletVouchers).
// The store's catalog is <Application.dataPath>/store/catalog.json. Nothing is ever paid here unless a test itself
// calls ServicePayment.SetPaidByTest(true); an engine reset makes it unpaid again.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;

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

        private CatalogProducts m_catalog = new CatalogProducts();
        private int m_receipts;

        static ServicePayment()
        {
            Engine.OnReset += () =>
            {
                PaidByTest = false;
                lock (Receipts)
                {
                    Receipts.Clear();
                }
            };
        }

        public ServicePayment() { }

        public string GetProviderName() { return "StandInStore"; }

        public void Initialize(Action<string> onSuccess, Action<int, string> onError, Action<Info> onPurchaseProgress)
        {
            string file = Path.Combine(Application.dataPath, "store", "catalog.json");
            if (!File.Exists(file))
            {
                onError(1, "no catalog: " + file);
                return;
            }
            m_catalog = new CatalogProducts();
            foreach (JToken p in JArray.Parse(File.ReadAllText(file)))
            {
                m_catalog.Add(new Product
                {
                    m_id = (string)p["id"], m_name = (string)p["name"], m_description = "", m_price = (string)p["price"],
                    m_referencePrice = (double)p["referencePrice"], m_currencyCode = "USD"
                });
            }
            onSuccess(GetProviderName());
        }

        public CatalogProducts GetCatalog() { return m_catalog; }

        // What the store tells the game's server of paid purchases: the buyer's server token, product and receipt.
        public static readonly List<string[]> Receipts = new List<string[]>();

        // Unpaid: the store declines and starts nothing. Paid (a test's own call): the purchase succeeds at once.
        public ErrorStatus PurchaseProduct(Product product, Action<Info> onSuccess, Action<int, Info> onError)
        {
            if (!PaidByTest)
            {
                return ErrorStatus.Error;
            }
            var info = new Info { m_productId = product.GetId(), m_receiptId = "standin-" + ++m_receipts, m_status = Info.PurchaseStatus.PurchaseSucceeded };
            lock (Receipts)
            {
                Receipts.Add(new[] { "token-" + Identity.AccountId, info.m_productId, info.m_receiptId });
            }
            onSuccess(info);
            return ErrorStatus.Success;
        }

        public void FetchWallet(Action<string> onSuccess, Action<int, string> onError) { onSuccess("OK"); }

        public WalletVouchers GetVouchers() { return new WalletVouchers(); }
    }
}
