using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The star track under the HUD's star counter: the player's row among the ranks of GameConfig, the friends
// (stars leaderboard) and "coming soon" on top, ordered by stars from the bottom up.
public class StarTrackManager : SingletonMonoBehaviour<StarTrackManager, SingletonPolicyBase>
{
    public enum StarTrackElementType
    {
        PLAYER,
        COMING_SOON,
        FRIEND,
        RANK
    }

    public class StarTrackElement
    {
        public StarTrackElementType Type;
        public int Stars;
        public StarTrackItem UIItem;
    }

    public const string KeyRanksRewarded = "StarTrackRanksRewarded";
    public const string KeyFirstRankTutorial = "StarTrackFirstRankTutorial";

    [SerializeField]
    private StarTrackItem m_itemPrefab = null;
    [SerializeField]
    private RectTransform m_content = null;
    [SerializeField]
    private float m_rowHeight = 80f;
    [SerializeField]
    private float m_moveDuration = 0.5f;
    [SerializeField]
    private Color m_playerColor = new Color(1f, 0.8f, 0.2f);
    [SerializeField]
    private Color m_friendColor = new Color(0.3f, 0.6f, 1f);
    [SerializeField]
    private Color m_rankColor = new Color(0.6f, 0.3f, 0.8f);

    private readonly List<StarTrackElement> m_elements = new List<StarTrackElement>();
    private StarTrackElement m_player;
    private bool m_isTutorialOpen;

    private GameConfig.Rank[] Ranks
    {
        get { return SingletonMonoBehaviour<GameConfig>.Instance.Ranks ?? new GameConfig.Rank[0]; }
    }

    private static int PlayerStars
    {
        get { return SingletonMonoBehaviour<GameProgress>.Instance.CountAllStars(false); }
    }

    protected override void Awake()
    {
        base.Awake();
        EventManager.Connect(Events.StarTrackFirstRankTutorialClosed, OnFirstRankTutorialClosed);
    }

    protected override void OnDestroy()
    {
        EventManager.Disconnect(Events.StarTrackFirstRankTutorialClosed, OnFirstRankTutorialClosed);
        base.OnDestroy();
    }

    private void OnDisable()
    {
        Close();
    }

    public bool HasPassedRank(int starsBefore, int starsNow)
    {
        return Ranks.Any(r => starsBefore < r.stars && r.stars <= starsNow);
    }

    public bool IsStartrackOpen()
    {
        return m_player != null && gameObject.activeInHierarchy;
    }

    // The star counter's button.
    public void Toggle()
    {
        if (m_player != null)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    public IEnumerator OpenIfClosed()
    {
        if (m_player == null && gameObject.activeInHierarchy)
        {
            Open();
            yield return new WaitForSeconds(m_moveDuration);
        }
    }

    private void Open()
    {
        // Stars still flying in from the map are added by AddStarsAndAnimate.
        int pending = SingletonMonoBehaviour<GameManager>.Instance.MapEvents.OfType<MapEventLevelCompleted>().Sum(e => e.CurrentStars - e.m_previousStars);
        m_player = Add(StarTrackElementType.PLAYER, null, PlayerStars - pending, m_playerColor);
        foreach (GameConfig.Rank rank in Ranks)
        {
            Add(StarTrackElementType.RANK, null, rank.stars, m_rankColor);
        }
        SocialFriends social = SingletonMonoBehaviour<SocialFriends>.Instance;
        LeaderboardManager.Leaderboard friends = social.CurrentSocialNetworkStatus == SocialEnums.NetworkStatus.Connected
            ? SingletonMonoBehaviour<LeaderboardManager>.Instance.GetLeaderboard(LeaderboardManager.STARS_LEADERBOARD_NAME) : null;
        if (friends != null)
        {
            foreach (LeaderboardManager.LeaderboardScore score in friends.Scores.Where(s => s.AccountId != social.CurrentUserId()))
            {
                Add(StarTrackElementType.FRIEND, score.AccountId, score.Score, m_friendColor);
            }
        }
        Add(StarTrackElementType.COMING_SOON, null, int.MaxValue, m_rankColor);
        m_content.gameObject.SetActive(true);
        Arrange(0f);
    }

    private void Close()
    {
        if (m_player == null)
        {
            return;
        }
        foreach (StarTrackElement element in m_elements)
        {
            Destroy(element.UIItem.gameObject);
        }
        m_elements.Clear();
        m_player = null;
        m_content.gameObject.SetActive(false);
    }

    private StarTrackElement Add(StarTrackElementType type, string accountId, int stars, Color color)
    {
        StarTrackItem item = ((GameObject)Instantiate(m_itemPrefab.gameObject)).GetComponent<StarTrackItem>();
        item.transform.SetParent(m_content, false);
        item.gameObject.SetActive(true);
        item.name = type == StarTrackElementType.PLAYER ? "You" : type == StarTrackElementType.RANK ? "Rank" + (m_elements.Count(e => e.Type == type) + 1)
            : type == StarTrackElementType.FRIEND ? LeaderboardManager.LeaderboardScore.GetNameByAccountId(accountId) : "ComingSoon";
        item.SetData(type, accountId, stars, color);
        StarTrackElement element = new StarTrackElement { Type = type, Stars = stars, UIItem = item };
        m_elements.Add(element);
        return element;
    }

    // Bottom up by stars; the player stands above the ranks and friends it has reached.
    private void Arrange(float duration)
    {
        List<StarTrackElement> order = m_elements.OrderBy(e => e.Stars).ThenBy(e => e == m_player ? 1 : 0).ToList();
        for (int i = 0; i < order.Count; i++)
        {
            Vector3 position = new Vector3(0f, i * m_rowHeight, 0f);
            if (duration <= 0f)
            {
                order[i].UIItem.SetPosition(position);
            }
            else if (order[i].UIItem.transform.localPosition != position)
            {
                order[i].UIItem.MoveTo(position, duration);
            }
        }
    }

    public IEnumerator HighlightPlayerElement()
    {
        if (IsStartrackOpen())
        {
            yield return m_player.UIItem.HighlightElement();
        }
    }

    public IEnumerator UnHighlightPlayerElement()
    {
        if (IsStartrackOpen())
        {
            yield return m_player.UIItem.UnhighlightElement();
        }
    }

    public IEnumerator AddStarsAndAnimate(int addedStars)
    {
        if (!IsStartrackOpen() || addedStars <= 0)
        {
            yield break;
        }
        int before = m_player.Stars;
        m_player.Stars += addedStars;
        m_player.UIItem.UpdateStarsTextUI(m_player.Stars);
        foreach (StarTrackElement element in m_elements.Where(e => e != m_player && e.Stars > before && e.Stars <= m_player.Stars))
        {
            element.UIItem.MovingPastPlayer();
        }
        Arrange(m_moveDuration);
        yield return new WaitForSeconds(m_moveDuration);
        EventManager.SendSimpleEvent(Events.StarTrackUpdateStarCounter);
    }

    // One PopupRankReward for each rank reached and not yet rewarded; the very first one comes after the tutorial.
    public IEnumerator ShowRankRewardPopup(bool isInternetConnection)
    {
        GameConfig.Rank[] ranks = Ranks;
        int reached = ranks.Count(r => r.stars <= PlayerStars);
        int rewarded = PlayerPrefs.GetInt(KeyRanksRewarded, 0);
        PopupManager popups = SingletonMonoBehaviour<PopupManager>.Instance;
        if (reached > rewarded && PlayerPrefs.GetInt(KeyFirstRankTutorial, 0) == 0)
        {
            PlayerPrefs.SetInt(KeyFirstRankTutorial, 1);
            m_isTutorialOpen = true;
            popups.GetPopup<PopupFirstRankTutorial>().Open();
            while (m_isTutorialOpen)
            {
                yield return null;
            }
        }
        for (int i = rewarded; i < reached; i++)
        {
            PlayerPrefs.SetInt(KeyRanksRewarded, i + 1);
            PlayerPrefs.Save();
            PopupRankReward popup = popups.GetPopup<PopupRankReward>();
            popup.UpdateModel(ranks[i], i, isInternetConnection);
            popup.Open();
            while (popup.IsOpened())
            {
                yield return null;
            }
        }
    }

    private void OnFirstRankTutorialClosed()
    {
        m_isTutorialOpen = false;
    }

    public void DebugAddStars(int stars)
    {
        StartCoroutine(DebugAddStarsRoutine(stars));
    }

    private IEnumerator DebugAddStarsRoutine(int stars)
    {
        yield return OpenIfClosed();
        yield return HighlightPlayerElement();
        yield return AddStarsAndAnimate(stars);
        yield return UnHighlightPlayerElement();
    }
}
