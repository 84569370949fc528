using System;
using UnityEngine;
using UnityEngine.UI;

// Asks to turn on notifications (hearts full, daily reward); what the caller gave runs once it has closed.
public class PopupNotifications : PopupBase
{
    [SerializeField]
    private Text m_text = null;

    public void UpdateModel(Action onExitClosing)
    {
        m_onExitClosing = onExitClosing;
    }

    protected override void UpdateView()
    {
        m_text.text = Localizer.Instance.Resolve("TID_NOTIFICATIONS_ASK").translation;
    }

    public void OnYes()
    {
        SingletonMonoBehaviour<NotificationManager>.Instance.Register();
        Close();
    }

    public void OnNo()
    {
        Close();
    }
}
