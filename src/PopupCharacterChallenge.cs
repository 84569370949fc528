using UnityEngine;
using UnityEngine.UI;

// Beside the level info of a timed level: the score to reach before the time runs out; after the level, the outcome.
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

    [SerializeField]
    private Text m_text = null;

    private int m_levelIndex;
    private Mode m_mode;
    private StartingPopup m_startingPopup;

    public void UpdateModel(int levelIndex, StartingPopup startingPopup)
    {
        m_levelIndex = levelIndex;
        m_startingPopup = startingPopup;
        m_mode = startingPopup == StartingPopup.LevelInfo ? Mode.Brief : Mode.Success;
    }

    public void UpdateDebugModel(int levelIndex, Mode mode)
    {
        m_levelIndex = levelIndex;
        m_mode = mode;
    }

    protected override void UpdateView()
    {
        GameManager game = SingletonMonoBehaviour<GameManager>.Instance;
        LevelManager.LevelParams levelParams = game.GetLevelParams(Mathf.Min(m_levelIndex, game.LevelsCount - 1));
        string text = Localizer.Instance.Resolve("TID_CHARACTER_CHALLENGE_" + m_mode.ToString().ToUpper()).translation;
        m_text.text = string.Format(text, levelParams.m_starLimitBronze, levelParams.m_timeLimit);
    }
}
