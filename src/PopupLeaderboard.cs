using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Beside the level info: the friends' scores on the level, fetched when none are fresh.
public class PopupLeaderboard : PopupBase
{
    [SerializeField]
    private GameObject m_rows = null;
    [SerializeField]
    private Text m_rowPrefab = null;
    [SerializeField]
    private Text m_emptyText = null;

    private int m_levelIndex;
    private string m_levelDataName;
    private List<Text> m_shownRows = new List<Text>();

    public void UpdateModel(int levelIndex)
    {
        m_levelIndex = levelIndex;
    }

    protected override void Awake()
    {
        base.Awake();
        m_rowPrefab.gameObject.SetActive(false);
        EventManager.Connect<LeaderboardFetched>(OnLeaderboardFetched);
    }

    private void OnDestroy()
    {
        EventManager.Disconnect<LeaderboardFetched>(OnLeaderboardFetched);
    }

    protected override void UpdateView()
    {
        m_levelDataName = SingletonMonoBehaviour<GameManager>.Instance.GetLevelDataNameByLevelIndex(m_levelIndex);
        LeaderboardManager leaderboards = SingletonMonoBehaviour<LeaderboardManager>.Instance;
        Show(leaderboards.GetLeaderboard(m_levelDataName));
        if (!leaderboards.IsLeaderboardReadyToShow(m_levelDataName))
        {
            leaderboards.FetchScores(m_levelDataName);
        }
    }

    private void OnLeaderboardFetched(LeaderboardFetched e)
    {
        if (e.IsSuccess && IsOpened() && e.Leaderboard.LevelDataName == m_levelDataName)
        {
            Show(SingletonMonoBehaviour<LeaderboardManager>.Instance.GetLeaderboard(m_levelDataName));
        }
    }

    private void Show(LeaderboardManager.Leaderboard leaderboard)
    {
        m_shownRows.ForEach(r => Destroy(r.gameObject));
        m_shownRows.Clear();
        List<LeaderboardManager.LeaderboardScore> scores = leaderboard != null ? leaderboard.Scores : new List<LeaderboardManager.LeaderboardScore>();
        for (int i = 0; i < scores.Count; i++)
        {
            Text row = Instantiate(m_rowPrefab);
            row.transform.SetParent(m_rows.transform, false);
            row.gameObject.SetActive(true);
            row.text = (i + 1) + ". " + scores[i].Name + " " + scores[i].Score;
            m_shownRows.Add(row);
        }
        m_emptyText.text = scores.Count == 0 ? Localizer.Instance.Resolve("TID_LEADERBOARD_EMPTY").translation : string.Empty;
    }
}
