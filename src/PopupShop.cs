/*
 * Coin shop popup that stays in Waiting mode with a loading view until the payment service raises
 * CatalogRefreshed. VisualizeCatalog then rebuilds the product buttons and switches to All mode.
 * Opening while still waiting starts a timeout coroutine that VisualizeCatalog cancels. While the
 * popup is in the opened state it listens for coin purchases and closes with the buy callback;
 * closing through OnClose uses the reject callback instead. Top buttons show either a running
 * promo pack or the most-popular and best-value products, and the remaining enabled products fill
 * the main grid.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PopupShop : PopupBase
{
    #region Inspector Variables

    [SerializeField] ProductButtonBase m_purchaseButtonPrefab;
    [SerializeField] ProductButtonBase m_purchaseButtonLargePrefab;
	[SerializeField] ProductButtonBase m_purchaseButtonPromoPackPrefab;
    
    [SerializeField] Transform m_containerLoading;
    [SerializeField] Transform m_containerTop;
    [SerializeField] Transform m_containerAll;
    
    #endregion

    #region Enum

    enum ShopMode
    {
        Waiting,
        All
    }

    #endregion

    #region Member Variables

    List<PaymentService.Product> m_catalog = new List<PaymentService.Product>();
    /// <summary>
    /// Tracks every button built by VisualizeCatalog, top and grid alike, so ClearCatalog can
    /// destroy them all before a rebuild.
    /// </summary>
    List<GameObject> m_productButtons = new List<GameObject>();

    ShopMode m_mode;
    System.Action m_onBuyCallback;
    System.Action m_onRejectCallback;
    /// <summary>
    /// Non-null only while the timeout coroutine may still be running.
    /// </summary>
    Coroutine m_timeoutRoutine;

    #endregion

    #region API

    public void UpdateModel(System.Action onBuyCallback, System.Action onRejectCallback)
    {
        m_onBuyCallback = onBuyCallback;
        m_onRejectCallback = onRejectCallback;
    }

    public void OnClose()
    {
        Close(m_onRejectCallback);
    }

    #endregion

    #region Callbacks

    protected override void Awake()
    {
        base.Awake();
        m_mode = ShopMode.Waiting;
		// Subscribed from Awake until OnDestroy, so a catalog refresh rebuilds the buttons even
		// while the popup is closed.
		PaymentManager.Instance.PaymentService.CatalogRefreshed += VisualizeCatalog;
    }

    void OnDestroy()
    {
        PaymentManager.Instance.PaymentService.CatalogRefreshed -= VisualizeCatalog;
    }

    protected override void UpdateView()
    {
        base.UpdateView();

        if (m_mode.Equals(ShopMode.All))
        {
            m_mode = ShopMode.All;
        }

        UpdateButtonGridAndToggleButton();
    }

    /// <summary>
    /// Checks once per second and reports the no-internet error when secondsWaiting exceeds 3, that
    /// is on the fourth tick, about four seconds after opening.
    /// </summary>
    IEnumerator ExitByTimeout()
    {
        int timeout = 3;
        int secondsWaiting = 0;

        while (true) 
        {
            yield return new WaitForSeconds(1f);
            secondsWaiting++;

            if(secondsWaiting > timeout)
            {
				HandleGenericError(Localizer.Instance.Resolve("TID_GENERIC_ERROR_NO_INTERNET").translation);
                break;
            }

        }
    }

    #endregion

    #region Internal State Changes

    override protected void OnEnterOpening(FSM.State state)
    {
        base.OnEnterOpening(state);

        // If the catalog was already loaded, the buttons are rebuilt from the current catalog on
        // each opening.
        if (m_mode.Equals(ShopMode.All))
        {
            VisualizeCatalog();
        }
    }

    override protected void OnEnterOpened(FSM.State state)
    {
        base.OnEnterOpened(state);

        if (m_mode.Equals(ShopMode.Waiting))
        {
            // Only a shop still waiting for its catalog starts the timeout.
            m_timeoutRoutine = StartCoroutine(ExitByTimeout());
        }
        else if (m_mode.Equals(ShopMode.All))
        {
            for (int i = m_productButtons.Count - 1; i >= 0; i--)
            {
                m_productButtons[i].GetComponent<ProductButtonBase>().Refresh();
            }
        }

        // Purchase events are handled only between entering and leaving the opened state.
        EventManager.Connect<EventCoinsPurchased>(OnCoinsPurchased);
    }

    override protected void OnExitOpened(FSM.State state)
    {
        base.OnExitOpened(state);

        EventManager.Disconnect<EventCoinsPurchased>(OnCoinsPurchased);
    }

    #endregion

    #region PaymentsEventHandler

    void OnCoinsPurchased(EventCoinsPurchased e)
    {
        Fabric.EventManager.Instance.PostEvent("Play/UI/ItemPurchase");
        Close(m_onBuyCallback);
    }

    #endregion

    #region Buttons and Grid

    /// <summary>
    /// Stops a pending timeout, destroys the old buttons and reads the catalog again. A later
    /// product with the same label overwrites an earlier one, so only the last MostPopular and the
    /// last BestValue are kept.
    /// </summary>
    void VisualizeCatalog()
    {
        if (m_timeoutRoutine != null)
        {
            StopCoroutine(m_timeoutRoutine);
            m_timeoutRoutine = null;
        }

        ClearCatalog();
        m_catalog = PaymentManager.Instance.PaymentService.Catalog;

        PaymentService.Product popular = null;
        PaymentService.Product best = null;
		PaymentService.Product promoPack = null;

		// The promo pack is used only when it is both ready and started and its product id is
		// found in the catalog.
		if (PromoPackManager.Instance.IsCurrentPackReady && PromoPackManager.Instance.IsCurrentPackStarted) {
			promoPack = m_catalog.Find(p => p.ProductId == PromoPackManager.Instance.Config.itemProductId);
		}

        for (int i = 0; i < m_catalog.Count; i++)
        {
            var info = GameConfig.Instance.GetIapProductInfo(m_catalog[i].ProductId);
            if (info != null)
            {
                if (info.enabledInShop)
                {
                    if (info.label == GameConfig.IapProductLabel.MostPopular)
                    {
                        popular = m_catalog[i];
                    }
                    else if (info.label == GameConfig.IapProductLabel.BestValue)
                    {
                        best = m_catalog[i];
                    }
                }
            }
        }

		if (promoPack != null) {
			InstantiateProductButton(promoPack, m_productButtons, m_containerTop, m_purchaseButtonPromoPackPrefab);
		} else {
			InstantiateProductButton (popular, m_productButtons, m_containerTop, m_purchaseButtonLargePrefab);
			// In this branch promoPack is null, so the second large button always shows the
			// best-value product.
			InstantiateProductButton ((promoPack == null) ? best : promoPack, m_productButtons, m_containerTop, m_purchaseButtonLargePrefab);
		}

        for (int i = 0; i < m_catalog.Count; i++)
        {
            var info = GameConfig.Instance.GetIapProductInfo(m_catalog[i].ProductId);
            
            if (info != null)
            {
                if (info.enabledInShop)
                {
					// If there was a promopack avaiable we did not instantiate iteams with the label BestValue or MostPopular (see above)
					if ((info.label == GameConfig.IapProductLabel.MostPopular || info.label == GameConfig.IapProductLabel.BestValue) && (promoPack == null)) {
						// Labeled products are left out of the grid only when there is no promo
						// pack, because then they already appear as the two large top buttons;
						// with a promo pack they go into the grid.
						continue;
					}
                    InstantiateProductButton(m_catalog[i], m_productButtons, m_containerAll, m_purchaseButtonPrefab);
                }
            }
        }

        m_mode = ShopMode.All;
    }

    void ClearCatalog()
    {
        for(int i = m_productButtons.Count - 1; i >= 0; i--)
        {
            Destroy(m_productButtons[i]);
        }

        m_productButtons.Clear();
    }

    /// <summary>
    /// The top container is not toggled here; only the loading view and the main grid switch with
    /// the mode.
    /// </summary>
    void UpdateButtonGridAndToggleButton()
    {
        m_containerLoading.gameObject.SetActive(m_mode.Equals(ShopMode.Waiting));
        m_containerAll.gameObject.SetActive(m_mode.Equals(ShopMode.All));
    }

    /// <summary>
    /// A null list skips tracking, and the caller then owns the button's lifetime. Local scale is
    /// reset to one after reparenting.
    /// </summary>
    public GameObject InstantiateProductButton(PaymentService.Product product, List<GameObject> listOfButtons, Transform parent, ProductButtonBase prefab)
    {
        GameObject go = (GameObject) Instantiate(prefab.gameObject);
        ProductButtonBase component = go.GetComponent<ProductButtonBase>();
        
        component.Init(product);

        if (listOfButtons != null)
        {
            listOfButtons.Add(component.gameObject);
        }

        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;

        return go;
    }

    /// <summary>
    /// The result is not added to m_productButtons, so ClearCatalog never destroys it. It is
    /// centered in its parent.
    /// </summary>
    public GameObject InstantiateStandaloneProductButton(PaymentService.Product product, Transform parent)
    {
        GameObject go = (GameObject) Instantiate(m_purchaseButtonPrefab.gameObject);
        ProductButtonBase component = go.GetComponent<ProductButtonBase>();
        
        component.Init(product);

        go.transform.SetParent(parent);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        return go;
    }

    #endregion
}
