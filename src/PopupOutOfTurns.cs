using System;

public class PopupOutOfTurns : PopupBase
{
    public enum Mode
    {
        OutOfTurns,
        OutOfTime
    }

    private Mode m_mode;
    private Action m_onContinue;
    private Action m_onGiveUp;
    private Action m_onOpened;
    private int m_discountLevelIndex;

    public void UpdateModel(Mode mode, Action onContinue, Action onGiveUp, Action onOpened, int discountLevelIndex)
    {
        m_mode = mode;
        m_onContinue = onContinue;
        m_onGiveUp = onGiveUp;
        m_onOpened = onOpened;
        m_discountLevelIndex = discountLevelIndex;
    }
}
