using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupBase : MonoBehaviour
{
    [SerializeField]
    private PopupManager.OverlayType m_overlayType = PopupManager.OverlayType.Gray;
    [SerializeField]
    private bool m_isUsingDynamicOverlay = false;
    [SerializeField]
    private bool m_isControllingCounters = false;
    [SerializeField]
    private PopupManager.Direction m_openFrom = PopupManager.Direction.Up;
    [SerializeField]
    private PopupManager.Direction m_closeTo = PopupManager.Direction.Down;

    protected Action m_onExitClosing = null;

    private FSM m_fsm = new FSM();
    private FSM.State m_stateClosed;
    private FSM.State m_stateOpening;
    private FSM.State m_stateOpened;
    private FSM.State m_stateClosing;
    private FSM.State m_nextState;

    private Vector3 m_originalPosition;
    private Action m_onOpened;
    private Action m_onClosed;
    private Action m_pendingClose;

    public PopupManager.OverlayType OverlayType { get { return m_overlayType; } }
    public bool IsUsingDynamicOverlay { get { return m_isUsingDynamicOverlay; } }
    public bool IsControllingCounters { get { return m_isControllingCounters; } }

    public Vector2 StartPosition
    {
        get { return (Vector2)m_originalPosition + Offset(m_openFrom); }
    }

    public Vector3 OriginalPosition
    {
        get { return m_originalPosition; }
    }

    public Vector2 EndPosition
    {
        get { return (Vector2)m_originalPosition + Offset(m_closeTo); }
    }

    private Vector2 Offset(PopupManager.Direction direction)
    {
        RectTransform parent = transform.parent as RectTransform;
        Vector2 size = parent != null ? parent.rect.size : new Vector2(Screen.width, Screen.height);
        switch (direction)
        {
            case PopupManager.Direction.Left: return new Vector2(-size.x, 0f);
            case PopupManager.Direction.Right: return new Vector2(size.x, 0f);
            case PopupManager.Direction.Up: return new Vector2(0f, size.y);
            case PopupManager.Direction.Down: return new Vector2(0f, -size.y);
            default: return Vector2.zero;
        }
    }

    public void Open(Action onOpened = null)
    {
        if (!m_fsm.IsCurrent(m_stateClosed))
        {
            return;
        }
        m_onOpened = onOpened;
        m_pendingClose = null;
        SingletonMonoBehaviour<PopupManager>.Instance.OpenPopup(this);
        GoTo(m_stateOpening);
        UpdateView();
    }

    public void Close()
    {
        Close(null, true);
    }

    public void Close(Action onClosed)
    {
        Close(onClosed, true);
    }

    public void Close(Action onClosed, bool hideOverlay)
    {
        if (m_fsm.IsCurrent(m_stateOpening))
        {
            m_pendingClose = () => Close(onClosed, hideOverlay);
        }
        else if (m_fsm.IsCurrent(m_stateOpened))
        {
            m_onClosed = onClosed;
            GoTo(m_stateClosing);
            SingletonMonoBehaviour<PopupManager>.Instance.ClosePopup(this, hideOverlay);
        }
    }

    public bool IsOpened()
    {
        return !m_fsm.IsCurrent(m_stateClosed);
    }

    public void OnOpened()
    {
        GoTo(m_stateOpened);
        Fire(ref m_onOpened);
        Fire(ref m_pendingClose);
    }

    public void OnClosed()
    {
        GoTo(m_stateClosed);
        Fire(ref m_onClosed);
    }

    private static void Fire(ref Action action)
    {
        Action a = action;
        action = null;
        if (a != null)
        {
            a();
        }
    }

    public virtual void OnBackButtonPress()
    {
        Close();
    }

    protected virtual void Awake()
    {
        m_originalPosition = transform.localPosition;
        m_stateClosed = AddState("Closed", s => { }, s => { });
        m_stateOpening = AddState("Opening", OnEnterOpening, OnExitOpening);
        m_stateOpened = AddState("Opened", OnEnterOpened, OnExitOpened);
        m_stateClosing = AddState("Closing", OnEnterClosing, s =>
        {
            OnExitClosing(s);
            Fire(ref m_onExitClosing);
        });
        m_fsm.Start(m_stateClosed, gameObject);
        m_stateClosed.onEnter = OnEnterClosed;
        m_nextState = m_stateClosed;
    }

    private FSM.State AddState(string name, Action<FSM.State> onEnter, Action<FSM.State> onExit)
    {
        FSM.State state = new FSM.State { name = name, fsm = m_fsm, onEnter = onEnter, onExit = onExit };
        m_fsm.AnyState.AddTransition(new FSM.Transition { to = state, condition = (from, to) => to == m_nextState && from != to });
        return state;
    }

    private void GoTo(FSM.State state)
    {
        m_nextState = state;
        m_fsm.Update();
    }

    protected virtual void Update()
    {
        m_fsm.Update();
    }

    protected virtual void UpdateView()
    {
    }

    protected virtual void OnEnterOpening(FSM.State state)
    {
    }

    protected virtual void OnExitOpening(FSM.State state)
    {
    }

    protected virtual void OnEnterOpened(FSM.State state)
    {
    }

    protected virtual void OnExitOpened(FSM.State state)
    {
    }

    protected virtual void OnEnterClosing(FSM.State state)
    {
    }

    protected virtual void OnExitClosing(FSM.State state)
    {
    }

    protected virtual void OnEnterClosed(FSM.State state)
    {
    }

    // Spends coins on an item through the server; its answer sets the wallet. A buy answered after the popup
    // was closed is cancelled, and the item is given only if the server keeps the buy.
    protected void Buy(int price, string itemProductId, int discountLevelIndex, Action onNotEnoughCoins, Action onSuccess, Action<string> onError)
    {
        if (SingletonMonoBehaviour<Inventory>.Instance.HardCoinsCount < price)
        {
            onNotEnoughCoins();
            return;
        }
        PopupManager manager = SingletonMonoBehaviour<PopupManager>.Instance;
        string uuid = Guid.NewGuid().ToString();
        manager.ShowProcessingPurchaseOverlay();
        GameClient.Instance.BuyItem(itemProductId, uuid, discountLevelIndex, (err, status) =>
        {
            manager.HideProcessingPurchaseOverlay();
            if (err != GameRequestError.Ok)
            {
                if (status != null && status.errorMessage == "NOT_ENOUGH_COINS")
                {
                    onNotEnoughCoins();
                }
                else
                {
                    onError(err.ToString());
                }
            }
            else if (m_fsm.IsCurrent(m_stateOpened))
            {
                onSuccess();
            }
            else
            {
                GameClient.Instance.CancelBuyItem(uuid, (cancelErr, cancelStatus) =>
                {
                    if (cancelErr != GameRequestError.Ok)
                    {
                        onSuccess();
                    }
                });
            }
        });
    }

    // Shows over this popup what is missing with a coin offer; then runs when that offer or the shop is done.
    protected void HandleNotEnoughCoins(int price, Action then)
    {
        int missing = price - SingletonMonoBehaviour<Inventory>.Instance.HardCoinsCount;
        PaymentService.Product product = GameConfig.Instance.OfferMostPopularInNotEnoughCoins ? PopupUtils.GetMostPopularProduct() : PopupUtils.GetMinimumProductByMissingCoins(missing);
        PopupNotEnoughCoins popup = SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupNotEnoughCoins>();
        popup.UpdateModel(missing, product, then);
        popup.Open();
    }

    protected void HandleGenericError(string error)
    {
        PopupGenericError popup = SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupGenericError>();
        popup.UpdateModel(PopupGenericError.Mode.OtherError, error);
        popup.Open();
    }

    protected void ShowButton(Button button)
    {
        PopupManager manager = SingletonMonoBehaviour<PopupManager>.Instance;
        float half = manager.ButtonShowDuration * 0.5f;
        LeanTween.cancel(button.gameObject);
        button.transform.localScale = Vector3.zero;
        LeanTween.scale(button.gameObject, Vector3.one * manager.ButtonMaxScale, half).setUseEstimatedTime(true).setOnComplete(() =>
        {
            LeanTween.scale(button.gameObject, Vector3.one, half).setUseEstimatedTime(true);
        });
    }

    protected void HideButtonImmediate(Button button)
    {
        LeanTween.cancel(button.gameObject);
        button.transform.localScale = Vector3.zero;
    }

    protected void ButtonClickSound()
    {
        Fabric.EventManager.Instance.PostEvent("Play/UI/Button/Click");
    }
}
