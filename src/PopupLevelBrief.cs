using UnityEngine;
using UnityEngine.UI;

// Beside the level info: the level's challenge, its icon and, for a hero level, the hero score; it stays up while the
// level loads and closes once a scene has loaded.
public class PopupLevelBrief : PopupBase
{
    [SerializeField]
    private Text m_challengeText = null;
    [SerializeField]
    private Image m_challengeIcon = null;
    [SerializeField]
    private Text m_heroText = null;

    private int m_levelIndex;

    public void UpdateModel(int levelIndex)
    {
        m_levelIndex = levelIndex;
    }

    protected override void Awake()
    {
        base.Awake();
        EventManager.Connect(Events.GameManagerSceneLoaded, OnSceneLoaded);
    }

    private void OnDestroy()
    {
        EventManager.Disconnect(Events.GameManagerSceneLoaded, OnSceneLoaded);
    }

    private void OnSceneLoaded()
    {
        Close();
    }

    protected override void UpdateView()
    {
        PopupUtils.SetChallengeText(m_challengeText, m_levelIndex);
        PopupUtils.SetChallengeIcon(m_challengeIcon, m_levelIndex);
        int hero = SingletonMonoBehaviour<GameManager>.Instance.GetLevelParams(m_levelIndex).m_starLimitHero;
        m_heroText.text = hero > 0 ? string.Format(Localizer.Instance.Resolve("TID_DESCR_CHALLENGE_HERO").translation, hero) : string.Empty;
    }
}
