public class PopupLevelBrief : PopupBase
{
    private int m_levelIndex;

    public void UpdateModel(int levelIndex)
    {
        m_levelIndex = levelIndex;
    }
}
