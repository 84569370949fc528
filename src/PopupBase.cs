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

    protected Action m_onExitClosing = null;

    public PopupManager.OverlayType OverlayType { get { return m_overlayType; } }
    public bool IsUsingDynamicOverlay { get { return m_isUsingDynamicOverlay; } }
    public bool IsControllingCounters { get { return m_isControllingCounters; } }

    public Vector2 StartPosition
    {
        get { throw new NotImplementedException(); }
    }

    public Vector3 OriginalPosition
    {
        get { throw new NotImplementedException(); }
    }

    public Vector2 EndPosition
    {
        get { throw new NotImplementedException(); }
    }

    public void Open(Action onOpened = null)
    {
        throw new NotImplementedException();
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
        throw new NotImplementedException();
    }

    public bool IsOpened()
    {
        throw new NotImplementedException();
    }

    public void OnOpened()
    {
        throw new NotImplementedException();
    }

    public void OnClosed()
    {
        throw new NotImplementedException();
    }

    public virtual void OnBackButtonPress()
    {
        Close();
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Update()
    {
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

    protected void Buy(int price, string itemProductId, int discountLevelIndex, Action onNotEnoughCoins, Action onSuccess, Action<string> onError)
    {
        throw new NotImplementedException();
    }

    protected void HandleNotEnoughCoins(int price, Action then)
    {
        throw new NotImplementedException();
    }

    protected void HandleGenericError(string error)
    {
        throw new NotImplementedException();
    }

    protected void ShowButton(Button button)
    {
        throw new NotImplementedException();
    }

    protected void HideButtonImmediate(Button button)
    {
        throw new NotImplementedException();
    }

    protected void ButtonClickSound()
    {
        Fabric.EventManager.Instance.PostEvent("Play/UI/Button/Click");
    }
}
