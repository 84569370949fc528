using System;

public class PopupNotifications : PopupBase
{
    public void UpdateModel(Action onExitClosing)
    {
        m_onExitClosing = onExitClosing;
    }
}
