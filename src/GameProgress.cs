using System;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;

public class GameProgress : SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>
{
    public enum PromoPrecondition
    {
        Map,
        LevelFail,
        LevelComplete
    }

    public class Data
    {
        public int lastLevelIndex;
        public Dictionary<string, int> scores = new Dictionary<string, int>();
        public Dictionary<string, int> stars = new Dictionary<string, int>();
        public Dictionary<string, int> lastPlayed = new Dictionary<string, int>();
        public Dictionary<string, int> levelStarts = new Dictionary<string, int>();
        public Dictionary<int, int> brokenMirrors = new Dictionary<int, int>();
        public List<string> firstTimes = new List<string>();
        public int extraLives;
        public int diamonds;
        public int treasureboxes;
        public int sessions;
        public bool isAdult;
        public bool notificationRegistered;
        public bool appRaterShown;
        public int appRaterLevel = AppRaterLevelStep;
        public int facebookPromoLevel = FacebookPromoLevelStep;
        public long sendLivesOpenedTicks;
        public long promoShownTicks;
        public int treasureHuntShownLevel = -1;
    }

    public const string KeyProgress = "GameProgress";
    public const string KeyLoadingScreenRotation = "LoadingScreenRotation";
    private const int AppRaterLevelStep = 10;
    private const int FacebookPromoLevelStep = 10;
    private const double SendLivesDialogPeriodHours = 24;

    private Data m_data = new Data();
    private int m_allStars = -1;

    public long DailyRewardNextTimeMillis { get; set; }

    public int LastLevelIndex
    {
        get { return m_data.lastLevelIndex; }
    }

    public bool IsDailyRewardSpinAvailable
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() >= DailyRewardNextTimeMillis; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (Instance != this)
        {
            return;
        }
        string json = PlayerPrefs.GetString(KeyProgress, string.Empty);
        if (!string.IsNullOrEmpty(json))
        {
            m_data = JsonReader.Deserialize<Data>(json);
        }
        m_data.sessions++;
        Save();
    }

    public void SetLastLevelIndex(int levelIndex)
    {
        m_data.lastLevelIndex = levelIndex;
        Save();
    }

    public int GetLastPlayedLevel(string branchKey)
    {
        return Get(m_data.lastPlayed, branchKey ?? string.Empty);
    }

    public void SetLastPlayedLevel(string branchKey, int levelIndex, string levelDataName)
    {
        m_data.lastPlayed[branchKey ?? string.Empty] = levelIndex;
        m_data.levelStarts[levelDataName] = GetLevelStartsCount(levelDataName) + 1;
        Save();
    }

    public int GetLevelScore(string levelDataName)
    {
        return Get(m_data.scores, levelDataName);
    }

    public void SetLevelScore(string levelDataName, int score, bool force)
    {
        if (force || score > GetLevelScore(levelDataName))
        {
            m_data.scores[levelDataName] = score;
            Save();
        }
    }

    public int GetLevelStars(string levelDataName)
    {
        return Get(m_data.stars, levelDataName);
    }

    public void SetLevelStars(string levelDataName, int stars)
    {
        if (stars > GetLevelStars(levelDataName))
        {
            m_data.stars[levelDataName] = stars;
            m_allStars = -1;
            Save();
        }
    }

    public int CountAllStars(bool recount = false)
    {
        if (recount || m_allStars < 0)
        {
            m_allStars = m_data.stars.Values.Sum();
        }
        return m_allStars;
    }

    // Progress from the player status of the server: the best of both is kept.
    public void UpdateFromServer(int lastLevelIndex, Dictionary<string, srv.LevelProgress> progress, int extraLives)
    {
        m_data.lastLevelIndex = Mathf.Max(m_data.lastLevelIndex, lastLevelIndex);
        if (progress != null)
        {
            foreach (var level in progress)
            {
                m_data.scores[level.Key] = Mathf.Max(GetLevelScore(level.Key), level.Value.score);
                m_data.stars[level.Key] = Mathf.Max(GetLevelStars(level.Key), level.Value.stars);
            }
        }
        m_data.extraLives = Mathf.Max(m_data.extraLives, extraLives);
        m_allStars = -1;
        Save();
        EventManager.SendSimpleEvent(Events.GameProgressUpdated);
    }

    public bool IsHeroChallengeCompleted(int levelIndex)
    {
        LevelsBranch branch = GameManager.Instance.MainLevelsBranch;
        int heroLimit = branch.GetLevelParams(levelIndex).m_starLimitHero;
        return heroLimit > 0 && GetLevelScore(branch.GetLevelDataNameByLevelIndex(levelIndex)) >= heroLimit;
    }

    public int GetExtraLivesCount()
    {
        return m_data.extraLives;
    }

    // An extra life raises the lives limit for good and fills the new place at once.
    public void AddExtraLivesCount(int count)
    {
        m_data.extraLives += count;
        Save();
        if (Inventory.Instance != null)
        {
            Inventory.Instance.AddLives(count);
        }
    }

    public void AddCollectedDiamond(int count)
    {
        m_data.diamonds += count;
        Save();
    }

    public void AddCollectedTreasurebox(int count)
    {
        m_data.treasureboxes += count;
        Save();
    }

    public void AddBrokenMirror(int colorIndex, int count)
    {
        m_data.brokenMirrors[colorIndex] = Get(m_data.brokenMirrors, colorIndex) + count;
        Save();
    }

    public int GetAllBrokenMirrorsCount()
    {
        return m_data.brokenMirrors.Values.Sum();
    }

    public int GetAllCollectedDiamondsCount()
    {
        return m_data.diamonds;
    }

    public int GetAllCollectedTreasureboxesCount()
    {
        return m_data.treasureboxes;
    }

    public int GetLoadingScreenRotation(int screensCount)
    {
        int rotation = PlayerPrefs.GetInt(KeyLoadingScreenRotation, 0);
        PlayerPrefs.SetInt(KeyLoadingScreenRotation, rotation + 1);
        return screensCount > 0 ? rotation % screensCount : 0;
    }

    public int GetSessionsCount()
    {
        return m_data.sessions;
    }

    public int GetLevelStartsCount(string levelDataName)
    {
        return Get(m_data.levelStarts, levelDataName);
    }

    public bool IsFirstTime(string key)
    {
        if (m_data.firstTimes.Contains(key))
        {
            return false;
        }
        m_data.firstTimes.Add(key);
        Save();
        return true;
    }

    public bool IsAdultUser()
    {
        return m_data.isAdult;
    }

    public void SetIsAdultUser(bool isAdult)
    {
        m_data.isAdult = isAdult;
    }

    public void SetNotificationRegistered()
    {
        m_data.notificationRegistered = true;
        Save();
    }

    public bool HasToShowNotificationDialog()
    {
        return !m_data.notificationRegistered;
    }

    // The current promo pack's dialog, where its config asks for it, once per its delay.
    public bool HasToShowPromoPackPopupAfter(int levelIndex, PromoPrecondition precondition)
    {
        PromoPackManager manager = PromoPackManager.Instance;
        if (manager == null || !manager.IsCurrentPackReady)
        {
            return false;
        }
        PromoPackConfig.ConfigData config = manager.Config;
        bool asked = precondition == PromoPrecondition.Map ? config.showDialogOnMap
            : precondition == PromoPrecondition.LevelFail ? config.showDialogOnFail : config.showDialogOnComplete;
        if (!asked || levelIndex < config.showDialogAfterLevel
            || DateTime.UtcNow < new DateTime(m_data.promoShownTicks).AddHours(config.delayTimeHours))
        {
            return false;
        }
        m_data.promoShownTicks = DateTime.UtcNow.Ticks;
        Save();
        return true;
    }

    public bool HasToShowSendLivesDialog()
    {
        return SocialFriends.Instance != null
            && SocialFriends.Instance.CurrentSocialNetworkStatus == SocialEnums.NetworkStatus.Connected
            && DateTime.UtcNow >= new DateTime(m_data.sendLivesOpenedTicks).AddHours(SendLivesDialogPeriodHours);
    }

    public void RegisterSendLivesDialogOpened()
    {
        m_data.sendLivesOpenedTicks = DateTime.UtcNow.Ticks;
        Save();
    }

    // Once for each treasure-hunt level that comes alive.
    public bool HasToShowTreasureHuntPopup()
    {
        int level = GameManager.Instance.GetLevelIndexOfActiveTreasureHuntLevel();
        if (level < 0 || level == m_data.treasureHuntShownLevel)
        {
            return false;
        }
        m_data.treasureHuntShownLevel = level;
        Save();
        return true;
    }

    public bool HasToShowFacebookPromoDialog(int levelIndex)
    {
        return SocialFriends.Instance != null
            && SocialFriends.Instance.CurrentSocialNetworkStatus != SocialEnums.NetworkStatus.Connected
            && levelIndex >= m_data.facebookPromoLevel;
    }

    public void PostponeFacebookPromoDialog()
    {
        m_data.facebookPromoLevel = LastLevelIndex + FacebookPromoLevelStep;
        Save();
    }

    public bool HasToShowAppRater()
    {
        return !m_data.appRaterShown && LastLevelIndex >= m_data.appRaterLevel;
    }

    public void SetAppRaterShown()
    {
        m_data.appRaterShown = true;
        Save();
    }

    public void PostponeAppRater()
    {
        m_data.appRaterLevel = LastLevelIndex + AppRaterLevelStep;
        Save();
    }

    public void Save()
    {
        PlayerPrefs.SetString(KeyProgress, JsonWriter.Serialize(m_data));
        PlayerPrefs.Save();
    }

    public void Reset()
    {
        m_data = new Data();
        m_allStars = -1;
        Save();
    }

    private static int Get<TKey>(Dictionary<TKey, int> values, TKey key)
    {
        int value;
        return values.TryGetValue(key, out value) ? value : 0;
    }
}
