public class PopupCharacterChallenge : PopupBase
{
    public enum Mode
    {
        Brief,
        Failure,
        Success
    }

    public enum StartingPopup
    {
        LevelInfo,
        LevelComplete
    }

    private int m_levelIndex;
    private Mode m_mode;
    private StartingPopup m_startingPopup;

    public void UpdateModel(int levelIndex, StartingPopup startingPopup)
    {
        m_levelIndex = levelIndex;
        m_startingPopup = startingPopup;
    }

    public void UpdateDebugModel(int levelIndex, Mode mode)
    {
        m_levelIndex = levelIndex;
        m_mode = mode;
    }
}
