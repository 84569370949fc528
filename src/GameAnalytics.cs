/*
 * Builds string-keyed parameter dictionaries that describe the current level, progress, inventory
 * and social profile, and sends each one as a named analytics event. Each public method fills a
 * new dictionary, either from GetLevelParams or GetLevelEndParams or with the AddLevelInfo and
 * AddInventoryBalanceData helpers, and then calls LogEventWithParameters, which forwards the event
 * to FlurryManager and to Analytics. Values are read from singletons such as LevelManager,
 * GameManager, GameProgress, Inventory and GameConfig, and only some paths check LevelManager for
 * null first. Because Dictionary.Add throws on a repeated key, every helper and caller must add
 * distinct keys. Several events carry a first-time flag taken from GameProgress.IsFirstTime with
 * an event-specific key.
 */
using System.Collections.Generic;
using Ralriro;
using static Ralriro.User;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using Time = UnityEngine.Time;


public class GameAnalytics
{
    /// <summary>
    /// Stays 0 until MeasureGameStarTime runs, then holds the seconds since startup at that call.
    /// </summary>
    private static float m_startTime;

    public static float StartTime { get { return m_startTime; } }

    /// <summary>
    /// Looks up the object tagged LevelData once. If none exists, the name and type become Unknown
    /// and is_tutorial becomes false. LevelManager and GameManager are dereferenced without a null
    /// check, so a level must be loaded. Map numbers are 1-based, so CurrentLevelIndex 0 is sent as
    /// 1.
    /// </summary>
    private static Dictionary<string, string> GetLevelParams()
    {
        GameObject levelDataGO = GameObject.FindGameObjectWithTag("LevelData");
        string levelName = levelDataGO != null ? levelDataGO.GetComponent<LevelData>().Name : "Unknown";
        string levelType = levelDataGO != null ? levelDataGO.GetComponent<LevelData>().m_type.ToString() : "Unknown";
        // A level counts as a tutorial whenever its LevelData has a non-null m_tutorial.
        bool isTutorial = levelDataGO != null && levelDataGO.GetComponent<LevelData>().m_tutorial != null;

        Dictionary<string, string> param = new Dictionary<string, string>();

        param.Add("level_data_name", levelName);
        param.Add("level_map_number", (GameManager.Instance.CurrentLevelIndex + 1).ToString());
        param.Add("star_limit_bronze", LevelManager.Instance.StarLimitBronze.ToString());
        param.Add("max_turns_count", LevelManager.Instance.MaxTurnsCount.ToString());
        param.Add("config_id", GameConfig.Instance.ConfigId);
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        // The starts count is looked up by level name, so without LevelData it is queried under
        // Unknown.
        param.Add("level_starts_count", GameProgress.Instance.GetLevelStartsCount(levelName).ToString());
        param.Add("level_type", levelType);
        param.Add("is_tutorial", isTutorial.ToString());
        param.Add("branch_index", GameManager.Instance.CurrentLevelsBranchIndex.ToString());

        return param;
    }

    /// <summary>
    /// Extends the level parameters with end-of-level results. None of these keys may repeat one
    /// already added by GetLevelParams.
    /// </summary>
    private static Dictionary<string, string> GetLevelEndParams()
    {
        var param = GetLevelParams();

        param.Add("level_score", LevelManager.Instance.Score.ToString());
        param.Add("level_stars", LevelManager.Instance.Stars.ToString());
        param.Add("total_stars", GameProgress.Instance.CountAllStars(false).ToString());
        param.Add("extra_turns_count", LevelManager.Instance.ExtraTurnsUsed.ToString());
        param.Add("num_of_mirrors", LevelManager.Instance.TargetMirrorsCount.ToString());
        param.Add("num_of_treasureboxes", LevelManager.Instance.TargetTreasureboxesCount.ToString());
        param.Add("num_of_brooches", LevelManager.Instance.TargetBroochesCount.ToString());
        // Converts the 0-based LastLevelIndex to a map number, so index 9 is sent as 10.
        param.Add("highest_map_level_number", (GameProgress.Instance.LastLevelIndex + 1).ToString());
        param.Add("level_hearts_left", Inventory.Instance.LivesCount.ToString());
        param.Add("level_turns_left", LevelManager.Instance.TurnsLeft.ToString());
        return param;
    }

    #region Public methods

    /// <summary>
    /// Measure time, after which 'loading' screen disappears. Send event 'app_load_complete'.
    /// </summary>
    public static void MeasureGameStarTime()
    {
        // StartTime and loading_time each read realtimeSinceStartup separately. Both give the
        // seconds from app launch to this call, which is when the loading screen has finished.
        Dictionary<string, string> param = new Dictionary<string, string>();
        m_startTime = Time.realtimeSinceStartup;
        param.Add("loading_time", Time.realtimeSinceStartup.ToString());
        LogEventWithParameters("app_load_complete", param);
    }

    /// <summary>
    /// Send event 'level_started'.
    /// </summary>
    public static void SendLevelStart()
    {
        // Carries only the level description, with no score, stars or outcome.
        LogEventWithParameters("level_started", GetLevelParams());
    }

    /// <summary>
    /// Send event 'level_complete' or 'level_failed'.
    /// </summary>
    public static void LevelEnd(bool complete)
    {
        // ignore wrong calls (application quit, etc.)
        if (LevelManager.Instance == null)
        {
            return;
        }
        
        // Abandonment takes priority over the complete flag: an abandoned level reports abandon
        // even when complete is true. A non-abandoned failure gets its reason string from
        // FailReasonDescription.
        string outcome = LevelManager.Instance.IsLevelAbandoned ? "abandon" : (complete ? "complete" : FailReasonDescription());

        Dictionary<string, string> param = GetLevelEndParams();
        // The key combines level name and outcome, so each outcome of each level has its own flag;
        // for example, level Lvl3 failing on time gives lvlf.Lvl3_fail_time.
        bool firstTime = GameProgress.Instance.IsFirstTime("lvlf." + param["level_data_name"] + "_" + outcome);
        param.Add("level_outcome", outcome);
        param.Add("level_first_time", firstTime.ToString());
        // The N3 format gives three decimals, with separators taken from the current culture; for
        // example, 0.5 becomes 0.500.
        param.Add("level_completeness", LevelManager.Instance.GetLevelCompleteness().ToString("N3"));
        param.Add("is_hero_challenge", GameManager.Instance.IsHeroChallengeLevel(GameManager.Instance.CurrentLevelIndex).ToString());
        param.Add("time_given", LevelManager.Instance.TimeLimit.ToString());
        param.Add("extra_time_sec", LevelManager.Instance.TotalExtraTimeGiven.ToString());
        
        // Send 'level_complete' event
        if (complete)
        {
            LogEventWithParameters("level_complete", param);

            // Converts to a 1-based number for the milestone check below.
            int level = GameManager.Instance.CurrentLevelIndex + 1;

            // Only levels 5, 10, 15, 20 and 25 pass this test, and each is tracked once through
            // its own lvli key.
            if (level % 5 == 0 && GameProgress.Instance.IsFirstTime("lvli." + level) && level <= 25)
            {
                // Maps the milestone levels to groups 0 to 4; for example, level 15 gives 15 / 5 -
                // 1 = 2. That offset is added to AdjustPlayed5GameCounter, so the milestone events
                // must sit at consecutive enum values starting there.
                int levelGroup = (level / 5) - 1;
                Ralriro.AppTrack.Event trackEvent = (Ralriro.AppTrack.Event)((int)Ralriro.AppTrack.Event.AdjustPlayed5GameCounter + levelGroup);
                Hatch.ServiceAdjust.TrackEvent(trackEvent);
            }
        }
        else
        {
            LogEventWithParameters("level_failed", param);
        }

        // Sent in addition to level_complete, but only on the first complete outcome of the last
        // level while the stars stored for that level, as read at this point, are below 1.
        if (complete && firstTime && GameManager.Instance.IsLastLevel(GameManager.Instance.CurrentLevelIndex) && GameProgress.Instance.GetLevelStars(param["level_data_name"]) < 1)
        {
            LogEventWithParameters("all_content_played", param);
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Appends a tag for every goal the level has, with no separator. For example, mirrors to clear
    /// plus a time limit gives fail_mirrorsfail_time. fail_clear is added whenever
    /// TargetItemsOnField is zero or more, so only a negative value leaves it out. fail_score is
    /// returned only when no tag was added.
    /// </summary>
    private static string FailReasonDescription()
    {
        string reason = string.Empty;

        if (LevelManager.Instance.ClearAllMirrors)
            reason += "fail_mirrors";

        if (LevelManager.Instance.TargetTreasureboxesCount > 0)
            reason += "fail_treasureboxes";

        if (LevelManager.Instance.TargetBroochesCount > 0)
            reason += "fail_brooches";

        if (LevelManager.Instance.TargetItemsOnField >= 0)
            reason += "fail_clear";

        if (LevelManager.Instance.TimeLimit > 0)
            reason += "fail_time";

        return string.IsNullOrEmpty(reason) ? "fail_score" : reason;
    }

    /// <summary>
    /// Sends the same name and parameters to both backends: first to Flurry with the dictionary
    /// itself, then to Analytics after each pair is copied into a Ralriro.StringDict.
    /// </summary>
    private static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
    {
        FlurryManager.Instance.LogEventWithParameters(eventName, parameters);

        Ralriro.StringDict stringDict = new Ralriro.StringDict();

        foreach(var entry in parameters)
        {
            stringDict.Add(entry.Key, entry.Value);
        }

        Analytics.Log(eventName, stringDict);
    }

    /// <summary>
    /// Social network connected.
    /// </summary>
    /// <param name="socialNetwork">Social network.</param>
    public static void SocialNetworkConnected(string socialNetwork, string uid)
    {
        // Records the current highest map level, the session count and the maximum hearts
        // alongside the network and the user id.
        Dictionary<string, string> param = new Dictionary<string, string>();

        param.Add("social_network", socialNetwork);
        param.Add("user_id", uid);
        param.Add("highest_map_level_number", (GameProgress.Instance.LastLevelIndex + 1).ToString());
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        param.Add("max_hearts_allowed", GameConfig.Instance.MaxLivesCount.ToString());

        // The key is fb. plus the uid, whatever network is passed, so Signup is tracked only once
        // per uid.
        if (GameProgress.Instance.IsFirstTime("fb" + "." + uid))
        {
            Hatch.ServiceAdjust.TrackEvent(Ralriro.AppTrack.Event.Signup);
        }

        LogEventWithParameters("social_network_connected", param);
    }

    /// <summary>
    /// Social network disconnected.
    /// </summary>
    /// <param name="socialNetwork">Social network.</param>
    public static void SocialNetworkDisconnected(string socialNetwork, string uid)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();

        param.Add("social_network", socialNetwork);
        param.Add("user_id", uid);
        param.Add("highest_map_level_number", (GameProgress.Instance.LastLevelIndex + 1).ToString());
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        AddLevelInfo(param);
        LogEventWithParameters("social_network_disconnected", param);
    }

    /// <summary>
    /// Social network request sent.
    /// </summary>
    /// <param name="recipientUid">Recipients Uid.</param>
    /// <param name="requestType">Request type(heart, gift, turn).</param>
    public static void SocialNetworkRequestSent(string[] recipientUid, string requestType, bool isGiftBack, string place)
    {
        // The network and uid fall back to unknown when no social profile is logged in. The
        // userProfile object itself is used without a null check.
        var userProfile = Hatch.ServiceIdentity.GetUserProfile();
        string socialNetwork = "unknown";
        string uid = "unknown";
        var profile = userProfile.GetLoggedInSocialNetwork();
        if (profile != null)
        {
            socialNetwork = profile.SocialNetwork.ToString();
            uid = profile.Uid;
        }

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("social_network", socialNetwork);
        param.Add("user_id", uid);
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        // This is a placeholder value that the loop below overwrites for each recipient.
        param.Add("recipient_user_id", "unknown");
        param.Add("request_type", requestType);
        param.Add("is_gift_back", isGiftBack.ToString());
        param.Add("place", place.ToString());
        // The first-time flag is kept per request type, under the fbreq prefix.
        param.Add("first_time", GameProgress.Instance.IsFirstTime("fbreq." + requestType).ToString());
        AddLevelInfo(param);
        // Sends one event per recipient, reusing the same dictionary and overwriting
        // recipient_user_id each time. A null or empty array produces a single event with
        // recipient_user_id set to unknown.
        if (recipientUid != null && recipientUid.Length > 0)
        {
            for (int i = 0; i < recipientUid.Length; ++i)
            {
                param["recipient_user_id"] = recipientUid[i];
                LogEventWithParameters("social_network_request_sent", param);
            }
        }
        else
        {
            LogEventWithParameters("social_network_request_sent", param);
        }
    }

    /// <summary>
    /// Respond to a request from friend
    /// </summary>
    /// <param name="requestType">Request type(heart, gift, turn).</param>
    public static void SocialNetworkRequestAccepted(string senderUid, string requestType)
    {
        var userProfile = Hatch.ServiceIdentity.GetUserProfile();
        string socialNetwork = "unknown";
        string uid = "unknown";
        // Uses the same unknown fallback as the request-sent event when no network is logged in.
        var profile = userProfile.GetLoggedInSocialNetwork();
        if (profile != null)
        {
            socialNetwork = profile.SocialNetwork.ToString();
            uid = profile.Uid;
        }

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("social_network", socialNetwork);
        param.Add("user_id", uid);
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        param.Add("sender_user_id", senderUid);
        param.Add("request_type", requestType);
        // The fbaccreq prefix is separate from fbreq, so accepting and sending the same request
        // type keep independent first-time flags.
        param.Add("first_time", GameProgress.Instance.IsFirstTime("fbaccreq." + requestType).ToString());
        param.Add("highest_map_level_number", (GameProgress.Instance.LastLevelIndex + 1).ToString());
        LogEventWithParameters("social_network_request_accepted", param);
    }

    /// <summary>
    /// Brag challenge completed
    /// </summary>
    public static void BragChallengeCompleted(BragContract bragContract, Inventory.Rewards reward)
    {
        var userProfile = Hatch.ServiceIdentity.GetUserProfile();
        string socialNetwork = "unknown";
        string uid = "unknown";
        // Profile lookup with an unknown fallback, as in the other social events.
        var profile = userProfile.GetLoggedInSocialNetwork();
        if (profile != null)
        {
            socialNetwork = profile.SocialNetwork.ToString();
            uid = profile.Uid;
        }

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("social_network", socialNetwork);
        param.Add("user_id", uid);
        // AddLevelInfo adds level_data_name, level_map_number and branch_index, and none of the
        // keys added after it repeat these.
        AddLevelInfo(param);
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        param.Add("recipient_user_id", bragContract.opponentId);
        // A single fixed key is used, so this flag is true only for the first brag challenge
        // completion of any kind.
        param.Add("first_time", GameProgress.Instance.IsFirstTime("bragChallengeComplete").ToString());
        param.Add("coins_given", reward.coins.ToString());
        param.Add("hearts_given", reward.stars.ToString());
        LogEventWithParameters("brag_challenge_completed", param);
    }

    /// <summary>
    /// Inventory balance info
    /// </summary>
    private static void AddInventoryBalanceData(Dictionary<string, string> param)
    {
        // Reads the counts at the moment of the call, so the event shows the balance as it stands
        // then. The keys differ from those of AddLevelInfo, so both helpers can fill one
        // dictionary.
        param.Add("inventory_prismatic", Inventory.Instance.GetBoostersCount(PuzzleData.BoosterId.Prismatic).ToString());
        param.Add("inventory_midastouch", Inventory.Instance.GetBoostersCount(PuzzleData.BoosterId.MidasTouch).ToString());
        param.Add("inventory_goldenhammer", Inventory.Instance.GetBoostersCount(PuzzleData.BoosterId.GoldenHammer).ToString());
        param.Add("inventory_heart", Inventory.Instance.LivesCount.ToString());
        param.Add("inventory_coins", Inventory.Instance.HardCoinsCount.ToString());
    }

    /// <summary>
    /// Inventory gain
    /// </summary>
    /// <param name="itemType">Item type(booster, live)</param>
    /// <param name="itemProductId">Item product ID(ex. prismatic)</param>
    /// <param name="discountLevelIndex">max stars count in this location(1, 2, 3)</param>
    /// <param name="count">amount</param>
    /// <param name="coinsSpent">value spent</param>
    /// <param name="gainType">music, fx, vibration</param>
    public static void InventoryGain(string itemType, string itemProductId, int discountLevelIndex, int count, int coinsSpent, string gainType)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("item_type", itemType);
        param.Add("item_product_id", itemProductId);
        param.Add("item_count", count.ToString());
        param.Add("coins_spent", coinsSpent.ToString());
        // Sends the value GameConfig maps the index to, not the index itself.
        param.Add("discount_level_index", GameConfig.Instance.DiscountValueByDiscountLevelIndex(discountLevelIndex).ToString());
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        param.Add("gain_type", gainType);
        // The key joins gain type and item type; for example, gain type shop with item booster
        // gives invg.shop_booster.
        param.Add("inventory_first_time", GameProgress.Instance.IsFirstTime("invg." + gainType + "_" + itemType).ToString());
        AddInventoryBalanceData(param);
        AddLevelInfo(param);
        LogEventWithParameters("inventory_gain", param);
    }

    /// <summary>
    /// Inventory use
    /// </summary>
    /// <param name="itemType">Item type(booster, hearts, coins).</param>
    /// <param name="count">amount</param>
    /// <param name="useType">game, iap(in app purchase).</param>
    public static void InventoryUse(string itemType, int count, string useType)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("item_type", itemType);
        param.Add("item_count", count.ToString());
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        // This is the seconds since app launch at this call, not a time span tied to the item.
        param.Add("duration", Time.realtimeSinceStartup.ToString());
        param.Add("use_type", useType);
        param.Add("inventory_first_time", GameProgress.Instance.IsFirstTime("invu." + useType + "_" + itemType).ToString());
        AddInventoryBalanceData(param);
        // Same branching as AddLevelInfo, but it sends level_turns_left instead of branch_index.
        // On the map, with no LevelManager, it writes Map and zeros.
        if (LevelManager.Instance != null)
        {
            var levelDataGO = GameObject.FindGameObjectWithTag("LevelData");
            string levelName = levelDataGO != null ? levelDataGO.GetComponent<LevelData>().Name : "Unknown";
            param.Add("level_data_name", levelName);
            param.Add("level_map_number", (GameManager.Instance.CurrentLevelIndex + 1).ToString());
            param.Add("level_turns_left", LevelManager.Instance.TurnsLeft.ToString());
        }
        else
        {
            param.Add("level_data_name", "Map");
            param.Add("level_map_number", "0");
            param.Add("level_turns_left", "0");
        }
        LogEventWithParameters("inventory_use", param);
    }

    /// <summary>
    /// IAP
    /// </summary>
    /// <param name="productId">Product ID.</param>
    /// <param name="receiptId">Receipt ID.</param>
    /// <param name="status">ok/fail.</param>
    /// <param name="coinsCount">amount of coins</param>
    public static void IapEvent(string productId, string receiptId, string status, int coinsCount)
    {
        bool iapFirst = false;
        // Only the exact lowercase status ok queries the iap first-time key; any other status
        // sends false without touching it.
        if ("ok".Equals(status))
        {
            iapFirst = GameProgress.Instance.IsFirstTime("iap");
        }

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("product_id", productId);
        param.Add("receipt_id", receiptId);
        param.Add("coins_count", coinsCount.ToString());
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        param.Add("status", status);
        param.Add("iap_first_time", iapFirst.ToString());
        param.Add("inventory_coins", Inventory.Instance.HardCoinsCount.ToString());
        AddLevelInfo(param);
        LogEventWithParameters("iap", param);
    }

    /// <summary>
    /// Gate Unlock
    /// </summary>
    /// <param name="itemProductId">item product ID</param>        //gate / IAP purchase of the gate
    /// <param name="coinsSpent">value spent</param>               //0 / >0
    /// <param name="levelIndex">gate index</param>
    public static void GateUnlock(string itemProductId, int coinsSpent, int levelIndex)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("item_product_id", itemProductId);                          //gate / IAP purchase of the gate
        param.Add("coins_spent", coinsSpent.ToString());                                //0 / >0
        // Converts the 0-based gate level index to a map number, so index 4 is sent as 5.
        param.Add("level_map_number", (levelIndex + 1).ToString());           //1...30
        // Derived only from cost: a coin cost of 0 is reported as a stars unlock, and any other
        // amount as a purchase.
        param.Add("unlocked_by_stars", (coinsSpent == 0).ToString());                   //true / false
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        param.Add("total_stars", GameProgress.Instance.CountAllStars(false).ToString());
        LogEventWithParameters("gate_unlocked", param);
    }

    /// <summary>
    /// Daily reward
    /// </summary>
    /// <param name="spinType">Free / Ad</param>                       //Free / Ad
    /// <param name="coinsCount">value spent</param>                    //>0
    public static void DailyRewardClaimed(string spinType, int coinsCount)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("spin_type", spinType);
        param.Add("coins_count", coinsCount.ToString());
        // Reports the hard coin balance at the time of the call, alongside the claimed amount.
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        param.Add("inventory_coins", Inventory.Instance.HardCoinsCount.ToString());
        LogEventWithParameters("daily_reward_claimed", param);
    }

    /// <summary>
    /// Settings change
    /// </summary>
    /// <param name="settingsName">Music / Sounds / Vibration</param>
    /// <param name="value">on / off</param>
    public static void SettingsChanged(string settingsName, string value)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        // The setting name itself becomes the key; for example, Music with the value off. It must
        // not equal sessions_count or any key that AddLevelInfo adds.
        param.Add(settingsName, value);
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        AddLevelInfo(param);
        LogEventWithParameters("settings_changed", param);
    }

    /// <summary>
    /// Discount information
    /// </summary>
    /// <param name="itemProductId">Item product ID</param>                         //Gate 5 / Prismatic / Golden hammer / Midas touch / Extra life / 30 coins / 100 coins / 300 coins/ 700 coins / 3000 coins
    /// <param name="discountLevelIndex">Discount level index</param>               // 1/2/3
    public static void DiscountOffered(string itemProductId, int discountLevelIndex)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("item_product_id", itemProductId);               //Gate 5 / Prismatic / Golden hammer / Midas touch / Extra life / 30 coins / 100 coins / 300 coins/ 700 coins / 3000 coins
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        param.Add("discount_level_index", GameConfig.Instance.DiscountValueByDiscountLevelIndex(discountLevelIndex).ToString());     // 25% / 50% / 70%
        AddLevelInfo(param);
        LogEventWithParameters("discount_offered", param);
    }

    /// <summary>
    /// Uses LevelManager.Instance to tell whether a level is running. Outside a level it writes
    /// Map, 0 and 0, so the same three keys are always present. Callers must not have added any of
    /// these keys already.
    /// </summary>
    private static void AddLevelInfo(Dictionary<string, string> param)
    {
        if (LevelManager.Instance != null)
        {
            var levelDataGO = GameObject.FindGameObjectWithTag("LevelData");
            param.Add("level_data_name", levelDataGO != null ? levelDataGO.GetComponent<LevelData>().Name : "Unknown");
            param.Add("level_map_number", (GameManager.Instance.CurrentLevelIndex + 1).ToString());
            param.Add("branch_index", GameManager.Instance.CurrentLevelsBranchIndex.ToString());
        }
        else
        {
            param.Add("level_data_name", "Map");
            param.Add("level_map_number", "0");
            param.Add("branch_index", "0");
        }
    }


    public static void AppraterResult(string result)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        // Level info is added first, then the session count and the result, with no overlapping
        // keys.
        AddLevelInfo(param);
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        param.Add("rate_app_result", result);
        
        LogEventWithParameters("rate_app_result", param);
    }

    public static void ComingSoonPressed()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        // Carries progress only: the highest map level, the session count and the total stars.
        param.Add("highest_map_level_number", (GameProgress.Instance.LastLevelIndex + 1).ToString());
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        param.Add("total_stars", GameProgress.Instance.CountAllStars(false).ToString());
        LogEventWithParameters("coming_soon_pressed", param);
    }

    public static void StarTrackRankAchieved(GameConfig.Rank rank, int rankIndex)
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        // Level info comes first; the rank is reported 1-based, so rankIndex 0 is sent as 1.
        AddLevelInfo(param);
        param.Add("highest_map_level_number", (GameProgress.Instance.LastLevelIndex + 1).ToString());
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        param.Add("rank", (rankIndex + 1).ToString());
        param.Add("total_stars", GameProgress.Instance.CountAllStars(false).ToString());

        // Each reward type adds its own key, and types not listed are skipped. Two rewards of the
        // same type would add a key twice, which makes Dictionary.Add throw. ExtraLife sends the
        // current MaxLivesCount rather than the reward count.
        if (rank.rewards != null)
        {
            for (int i = 0; i < rank.rewards.Count; ++i)
            {
                switch (rank.rewards[i].itemType)
                {
                    case GameConfig.ItemTypes.GoldenHammer:
                        param.Add("goldenHammer_given", rank.rewards[i].count.ToString());
                        break;
                    case GameConfig.ItemTypes.MidasTouch:
                        param.Add("midasTouch_given", rank.rewards[i].count.ToString());
                        break;
                    case GameConfig.ItemTypes.Prismatic:
                        param.Add("prismatic_given", rank.rewards[i].count.ToString());
                        break;
                    case GameConfig.ItemTypes.ExtraLife:
                        param.Add("max_hearts_allowed", GameConfig.Instance.MaxLivesCount.ToString());
                        break;
                }
            }
        }

        // The coins and stars keys appear only for positive amounts, so a zero reward leaves the
        // key out instead of sending 0.
        if (rank.coins > 0)
        {
            param.Add("coins_given", rank.coins.ToString());
        }

        if (rank.stars > 0)
        {
            param.Add("stars_given", rank.stars.ToString());
        }

        LogEventWithParameters("star_track_progressed", param);
    }

    public static void GiftCodeRedeemed()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("highest_map_level_number", (GameProgress.Instance.LastLevelIndex + 1).ToString());
        // The code type comes from the GiftCodeHandler singleton, so a code must already have been
        // handled when this is called.
        param.Add("code_type", GiftCodeHandler.Instance.CodeType.ToString());
        param.Add("sessions_count", GameProgress.Instance.GetSessionsCount().ToString());
        LogEventWithParameters("gift_code_redeemed", param);
    }

    public static void TwitterBrag(string result)
    {
        // Sends only the result, with no session or level context.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("result", result);
        LogEventWithParameters("twitter_brag", param);
    }

    public static void TwitterEpisodeUnlocked(string result)
    {
        // Like TwitterBrag, this carries only the result string under its own event name.
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("result", result);
        LogEventWithParameters("twitter_episode_unlocked", param);
    }
    #endregion
}
