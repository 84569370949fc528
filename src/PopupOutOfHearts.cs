using System;

public class PopupOutOfHearts : PopupBase
{
    public enum Mode
    {
        OutOfHearts,
        RefillHearts
    }

    private Mode m_mode;
    private Action m_continueAction;
    private Action m_mainActionCloseOnly;

    public void UpdateMode(Mode mode)
    {
        m_mode = mode;
    }

    public void UpdateModel(Action continueAction, Action mainActionCloseOnly)
    {
        m_continueAction = continueAction;
        m_mainActionCloseOnly = mainActionCloseOnly;
    }
}
