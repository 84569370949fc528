public class PopupBragDialog : PopupBase
{
    public enum BragMode
    {
        BragSuccess,
        BragFailure
    }

    private BragMode m_mode;
    private BragContract m_brag;

    public void UpdateModel(BragMode mode, BragContract brag)
    {
        m_mode = mode;
        m_brag = brag;
    }
}
