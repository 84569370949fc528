/*
 * Holds the game's tunable settings (economy, lives, shop and in-app products, level order, time
 * branches, Twitter and playlist links) in one serializable ConfigData and exposes them through
 * properties and lookup helpers. On Awake it builds a file name that includes the build version,
 * restores the cached Twitter flag and reads the file path returned by Hatch.ServiceAssets. After
 * a login it asks AssetDownloader for a fresh copy. Each load in the class replaces the whole
 * ConfigData through SetData and then sends ServerGameConfigUpdate. If the download fails, the
 * class reads the local copy again and sets a flag so the download is retried when the app
 * resumes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.Serialization;

public class GameConfig : SingletonMonoBehaviour<GameConfig, SingletonPolicyDontDestroy>
{
    /// <summary>
    /// Root of the JSON config. SetData replaces the whole instance on each load, so any field
    /// missing from the JSON takes the initializer value shown here instead of keeping its previous
    /// value.
    /// </summary>
    [Serializable]
    public class ConfigData
    {
        public string configId;

        public bool extraTurnsDialogTimer = false;
        public bool extraTurnsDialogBundle = false;

        public string assetsTag = "default_assets_tag";
        public int initialHardCoinsCount = 1000;
        public int extraTurnsCount = 3;
        public int extraTime = 20;
        public int tutorialBoostersCount = 3;
        public int timeToRefillLifeSec = 600;
		/// <summary>
		/// Keeps values that were serialized under the old field name, so existing data still fills
		/// this field.
		/// </summary>
		[FormerlySerializedAs("maxLivesCountSoft")]
        public int maxLivesCount = 3;
        public int timerOutOfTurns = 5;
        public bool outOfHeartsVideoRefill = true;

        public string twitterSearchQuery;
        public string twitterComposer;

        public bool shopDialogLimitOptions = true;
        public bool shopShowDiscountPercentage = true;

        [Range(0, 1)]
        public float[] discountLevels;

        [Range(0, 1)]
        public float[] discountBoosterProbabilities;

        [Range(0, 1)]
        public float[] discountTurnsProbabilities;

        public ItemProductInfo[] shopProducts;
        public IapProductInfo[] iapProducts;

        public WheelRewardParams[] dailyWheelRewards;

        public LevelInfo[] levelOrder;
        /// <summary>
        /// Written by FillLevelOrder as the hash of the comma-joined level names, so it changes
        /// whenever the level order changes.
        /// </summary>
        public int levelOrderHash;

        public bool offerMostPopularInNotEnoughCoins = true;
        public MessageTypeParams[] messageTypes;

        public bool twitterEnabled = true;

        public Rank[] ranks;

        public LevelsBranchParams[] branchParams;

        // Playlists URLs for each provider
        public string playlistAppleURL;
        public string playlistGoogleURL;
        public string playlistSpotifyURL;
    }

    [Serializable]
    public class ItemProductInfo
    {
        public string itemProductId;
        public int priceHardCoins;
        public bool cancelable;
        [Space(20)]
        public ItemTypes itemType;
        public int index;
        public int count;
        public BundleItemInfo[] bundleItems;
    }

    [Serializable]
    public class BundleItemInfo
    {
        public ItemTypes itemType;
        public int count;
    }

    [Serializable]
    public class RankRewardInfo
    {
        public ItemTypes itemType;
        public int count;
    }

    [Serializable]
    public class IapProductInfo
    {
        public string productId;
        public int coins;
        [Range(0f, 1f)]
        public float discount = 0f;
        public IapProductLabel label;
        public BundleItemInfo[] bundleItems;
        public bool enabledInShop = true;
    }

    [Serializable]
    public class IntRange
    {
        public int min;
        public int max;
    }

    [Serializable]
    public class LevelInfo
    {
        public string levelDataName;
        public bool isGate;
    }

    [Serializable]
    public class WheelRewardParams
    {
        public IntRange coins;
        public float probability;
        public float firstTimeProbability;
    }

    [Serializable]
    public class MessageTypeParams
    {
        public string name;
        public string type;
        public int maxCount;
        public bool onePerUser;
    }

    [Serializable]
    public class Rank
    {
        public int stars;
        public List<RankRewardInfo> rewards;
        public int coins;
    }

    // time branches
    [Serializable]
    public class LevelsBranchParams
    {
        /// <summary>
        /// Stored as a string so the JSON round-trips. The setter writes the sortable "s" pattern
        /// with a trailing Z to mark UTC, and the getter parses that text back through
        /// JsonReader.CoerceType.
        /// </summary>
        public DateTime StartDateUtc
        {
            get { return JsonReader.CoerceType<DateTime>(startDateUtcStr); }
            set { startDateUtcStr = string.Format("{0:s}Z", value); }
        }

        public string startDateUtcStr;
        public int levelPeriodSeconds;
        public bool disableIfExpired;
    }

    public enum IapProductLabel
    {
        None,
        BestValue,
        MostPopular
    }

    public enum ItemTypes
    {
        Hearts,
        Undo,
        Turns,
        Prismatic,
        GoldenHammer,
        MidasTouch,
        ExtraLife,
        FasterHeartRegen,
        Time
    }

    /// <summary>
    /// Only matters in the Editor. When it is set there, LoadLocalData skips reading the file and
    /// the serialized m_data stays in use.
    /// </summary>
    [Tooltip("Works only in Editor. Don't load any data")]
    [SerializeField] private bool m_loadLocalAssets = false;
    [SerializeField] private ConfigData m_data;

    [Header("Test and Debug")]
    public TextAsset[] m_testConfigs;
    /// <summary>
    /// When non-null, BranchParams returns this array instead of the configured branches. Only
    /// ActivateDebugBranchParams sets it.
    /// </summary>
    private LevelsBranchParams[] m_debugBranchParams;

    /// <summary>
    /// Awake replaces this default with the name that includes the version, before anything reads
    /// it.
    /// </summary>
    private string m_fileName = "serverGameConfig.json";
    /// <summary>
    /// Set when a download fails and cleared on the next resume, so each failure causes one retry.
    /// </summary>
    private bool m_reloadOnResume = false;

    public bool OutOfHeartsVideoRefill
    {
        get { return m_data.outOfHeartsVideoRefill; }
    }

    public bool ExtraTurnsDialogTimer
    {
        get { return m_data.extraTurnsDialogTimer; }
        set { m_data.extraTurnsDialogTimer = value; }
    }

    public bool ExtraTurnsDialogBundle
    {
        get { return m_data.extraTurnsDialogBundle; }
        set { m_data.extraTurnsDialogBundle = value; }
    }

    public bool ShopDialogLimitOptions
    {
        get { return m_data.shopDialogLimitOptions; }
    }

    public bool ShopShowDiscountPercentage
    {
        get { return m_data.shopShowDiscountPercentage; }
    }

    public bool OfferMostPopularInNotEnoughCoins
    {
        get { return m_data.offerMostPopularInNotEnoughCoins; }
        set { m_data.offerMostPopularInNotEnoughCoins = value; }
    }

    public int InitialHardCoinsCount
    {
        get { return m_data.initialHardCoinsCount; }
    }

    public int ExtraTurnsCount
    {
        get { return m_data.extraTurnsCount; }
    }

    public int ExtraTime
    {
        get { return m_data.extraTime; }
    }

    public int TutorialBoostersCount
    {
        get { return m_data.tutorialBoostersCount; }
    }

    public int TimeToRefillLifeSec
    {
        get { return m_data.timeToRefillLifeSec; }
    }

    public int LevelOrderHash
    {
        get { return m_data.levelOrderHash; }
    }

    /// <summary>
    /// Comma-joined level names, e.g. "A,B,C". Awake and SetData rebuild it whenever levelOrder may
    /// have changed.
    /// </summary>
    public string LevelOrderStrData { get; private set; }

    public LevelInfo[] LevelOrder
    {
        get { return m_data.levelOrder; }
    }

    public string AssetsTag
    {
        get { return m_data.assetsTag; }
    }

    public string ConfigId
    {
        get { return m_data.configId; }
    }

    /// <summary>
    /// Adds extra lives from GameProgress to the configured base, e.g. 3 configured plus 2 extra
    /// gives 5.
    /// </summary>
    public int MaxLivesCount
    {
        get { return m_data.maxLivesCount + GameProgress.Instance.GetExtraLivesCount(); }
    }

    public int TimerOutOfTurns
    {
        get { return m_data.timerOutOfTurns; }
    }

    public Rank[] Ranks
    {
        get { return m_data.ranks; }
    }

    public string TwitterSearchQuery
    {
        get { return m_data.twitterSearchQuery; }
    }

    /// <summary>
    /// True only when both the config and the build allow Twitter.
    /// </summary>
    public bool IsTwitterEnabled
    {
        get { return m_data.twitterEnabled && BuildConfig.IsTwitterEnabled; }
    }

    public string TwitterComposer
    {
        get { return m_data.twitterComposer; }
    }

    public LevelsBranchParams[] BranchParams
    {
        get { return m_debugBranchParams == null ? m_data.branchParams : m_debugBranchParams; }
    }

    public string PlaylistAppleURL
    {
        get { return m_data.playlistAppleURL; }
    }

    public string PlaylistGoogleURL
    {
        get { return m_data.playlistGoogleURL; }
    }

    public string PlaylistSpotifyURL
    {
        get { return m_data.playlistSpotifyURL; }
    }

    /// <summary>
    /// True if any of the three provider URLs is non-empty.
    /// </summary>
    public bool HasAtLeastOnePlaylistURL
    {
        get { return !string.IsNullOrEmpty(PlaylistAppleURL) || !string.IsNullOrEmpty(PlaylistGoogleURL) || !string.IsNullOrEmpty(PlaylistSpotifyURL); }
    }

    // method for testing purposes
    public void ActivateDebugBranchParams()
    {
        // Two branches: one starting at DateTime.MinValue, and one starting now with a 120-second
        // period that is disabled once it expires.
        m_debugBranchParams = new[]
        {
            new LevelsBranchParams { StartDateUtc = DateTime.MinValue },
            new LevelsBranchParams { StartDateUtc = DateTime.UtcNow, disableIfExpired = true, levelPeriodSeconds = 120 }
        };
    }

    /// <summary>
    /// Relies on a shop product existing for the booster's item type, since info is dereferenced
    /// directly.
    /// </summary>
    public int BoosterPrice(PuzzleData.BoosterId boosterId)
    {
        var info = GetItemProductInfoByBoosterId(boosterId);
        return info.priceHardCoins;
    }

    // in range [0-1]
    public float DiscountValueByDiscountLevelIndex(int discountLevelIndex)
    {
        // Clamps out-of-range indices to the nearest end. With levels [0.1, 0.2, 0.3], index 7
        // gives 0.3 and index -1 gives 0.1. The two methods below work the same way.
        discountLevelIndex = Mathf.Clamp(discountLevelIndex, 0, m_data.discountLevels.Length - 1);
        return m_data.discountLevels[discountLevelIndex];
    }

    // in range [0-1]
    public float DiscountTurnsProbabilityByDiscountLevelIndex(int discountLevelIndex)
    {
        discountLevelIndex = Mathf.Clamp(discountLevelIndex, 0, m_data.discountTurnsProbabilities.Length - 1);
        return m_data.discountTurnsProbabilities[discountLevelIndex];
    }

    // in range [0-1]
    public float DiscountBoosterProbabilityByDiscountLevelIndex(int discountLevelIndex)
    {
        discountLevelIndex = Mathf.Clamp(discountLevelIndex, 0, m_data.discountBoosterProbabilities.Length - 1);
        return m_data.discountBoosterProbabilities[discountLevelIndex];
    }

    protected override void Awake()
    {
        base.Awake();

        // Must run before LoadLocalData, which looks the file up by this name. For example,
        // version "1.2.3" gives "serverGameConfig_Ver1_2_3.json".
        m_fileName = "serverGameConfig_Ver" + BuildConfig.BuildVersion.Replace('.', '_') + ".json";
        LevelOrderStrData = string.Join(",", m_data.levelOrder.Select(x => x.levelDataName).ToArray());
        // Restores the flag cached by SetData, so the last downloaded value applies even if no
        // config file is found below.
        m_data.twitterEnabled = PlayerPrefs.GetInt("cache.twitterEnabled", m_data.twitterEnabled ? 1 : 0) != 0;
        LoadLocalData();
        // Subscribed here and removed in OnDestroy, so a destroyed instance does not reload on
        // later logins.
        Hatch.LoggedIn += OnIdentityLoggedIn;
    }

    protected override void OnDestroy()
    {
        Hatch.LoggedIn -= OnIdentityLoggedIn;
        base.OnDestroy();
    }

    private void OnIdentityLoggedIn()
    {
        LoadFromAssets();
    }


    private void OnApplicationPause(bool pause)
    {
        // reload the assets in case control left the app
        if (!pause && m_reloadOnResume)
        {
            m_reloadOnResume = false;
            LoadFromAssets();
        }
    }

    /// <summary>
    /// Deserializes a full ConfigData from JSON, rebuilds LevelOrderStrData to match it, and caches
    /// twitterEnabled in PlayerPrefs for the next Awake. Callers send the update event themselves
    /// afterwards.
    /// </summary>
    private void SetData(string jsonData)
    {
        m_data = JsonReader.Deserialize<ConfigData>(jsonData);
        LevelOrderStrData = string.Join(",", m_data.levelOrder.Select(x => x.levelDataName).ToArray());
        PlayerPrefs.SetInt("cache.twitterEnabled", m_data.twitterEnabled ? 1 : 0);
    }

    private void LoadLocalData()
    {
        if (!Application.isEditor || !m_loadLocalAssets) // Strictly don't load any data in Editor
        {
            // An empty path or empty file content leaves the current data unchanged, and no event
            // is sent.
            var filePath = Hatch.ServiceAssets.Get(m_fileName);
            if (!string.IsNullOrEmpty(filePath))
            {
                var fileData = File.ReadAllText(filePath);
                if (!string.IsNullOrEmpty(fileData))
                {
                    SetData(fileData);
                    EventManager.SendSimpleEvent(Events.ServerGameConfigUpdate);
                }
            }
        }
    }

    public void LoadTestConfig(string configName = "")
    {
        if (BuildConfig.IsTestConfigsEnabled)
        {
            // Starts from the last used index, clamped to the array. A matching asset name
            // overrides it, and an unknown name keeps the saved index.
            int index = Mathf.Clamp(PlayerPrefs.GetInt("TestConfigIndex", 0), 0, m_testConfigs.Length - 1);
            if (!string.IsNullOrEmpty(configName))
            {
                for (int i = 0; i < m_testConfigs.Length; i++)
                {
                    if (m_testConfigs[i].name.Equals(configName))
                    {
                        index = i;
                        break;
                    }
                }
            }

            var textAsset = m_testConfigs[index];
            SetData(textAsset.text);

            // Saves the chosen index so the next call without a name reloads the same test config.
            PlayerPrefs.SetInt("TestConfigIndex", index);

            EventManager.SendSimpleEvent(Events.ServerGameConfigUpdate);
        }
    }

    private void LoadFromAssets()
    {
        // On success the first downloaded path is read and applied. On failure the local copy is
        // reloaded and a retry is queued for the next resume.
        AssetDownloader.Instance.LoadFile(m_fileName, (res, fileName, filePaths) =>
        {
            if (res)
            {
                var data = File.ReadAllText(filePaths[0]);
                SetData(data);
                EventManager.SendSimpleEvent(Events.ServerGameConfigUpdate);
            }
            else
            {
                m_reloadOnResume = true;
                LoadLocalData();
            }
        });

        // levels
        var levelsFilter = "Ver" + BuildConfig.BuildVersion.Replace('.', '_');
        // Requests level files whose names match "Levels_", the version tag and anything in
        // between. The callback ignores the result.
        AssetDownloader.Instance.LoadFiles("Levels_.*" + levelsFilter + ".*", (success, f, p) => { });
    }

    /// <summary>
    /// Resolves a folder next to the project, one level above Application.dataPath.
    /// </summary>
    public static string GetConfigFilesDefaultDir()
    {
        return Path.GetFullPath(Application.dataPath + "/../milenor/assets/");
    }

    public bool SaveLocal(string fileName)
    {
        return false;
    }

    public bool LoadLocal()
    {
        return false;
    }

    public bool LoadLocalFromFile(string fileName)
    {
        return false;
    }

    public ItemProductInfo GetItemProductInfo(string itemProductId)
    {
        return m_data.shopProducts.FirstOrDefault(x => x.itemProductId == itemProductId);
    }

    public ItemProductInfo GetItemProductInfoByBoosterId(PuzzleData.BoosterId boosterId)
    {
        var boosterIdItemType = new Dictionary<PuzzleData.BoosterId, ItemTypes>
        {
            { PuzzleData.BoosterId.Prismatic, ItemTypes.Prismatic },
            { PuzzleData.BoosterId.MidasTouch, ItemTypes.MidasTouch },
            { PuzzleData.BoosterId.GoldenHammer, ItemTypes.GoldenHammer },
            { PuzzleData.BoosterId.Undo, ItemTypes.Undo }
        };

        // The dictionary indexer throws KeyNotFoundException for booster ids that are not in this
        // map. Otherwise the first shop product of the mapped type is returned, or null.
        var itemType = boosterIdItemType[boosterId];
        return m_data.shopProducts.FirstOrDefault(x => x.itemType == itemType);
    }

    public ItemProductInfo GetItemProductInfoByItemType(ItemTypes itemType)
    {
        return m_data.shopProducts.FirstOrDefault(x => x.itemType == itemType);
    }

    public ItemProductInfo GetItemProductInfoByItemProductId(string itemProductId)
    {
        return m_data.shopProducts.FirstOrDefault(x => x.itemProductId == itemProductId);
    }

    public IapProductInfo GetIapProductInfo(string iapProductInfo)
    {
        return m_data.iapProducts.FirstOrDefault(x => x.productId == iapProductInfo);
    }

    /// <summary>
    /// Position of the product among only the shop-enabled products, sorted by ascending coins.
    /// Returns -1 when the id is unknown or the product is not enabled in the shop.
    /// </summary>
    public int GetIapProductInfoIndex(string iapProductInfo)
    {
        List<IapProductInfo> iapProducts = new List<IapProductInfo>();

        for (int i = 0; i < m_data.iapProducts.Length; i++)
        {
            if (m_data.iapProducts[i].enabledInShop)
                iapProducts.Add(m_data.iapProducts[i]);
        }

        iapProducts.Sort((x, y) => x.coins.CompareTo(y.coins));

        return iapProducts.IndexOf(GetIapProductInfo(iapProductInfo));
    }

    public IapProductInfo GetBiggestIapProductInfo()
    {
        // Starts from index 0 and moves only to enabled products with strictly more coins. Ties
        // keep the earlier product, and index 0 is returned if nothing exceeds it.
        int biggestIndex = 0;

        for (int i = 0; i < m_data.iapProducts.Length; i++)
        {
            if (m_data.iapProducts[i].enabledInShop && m_data.iapProducts[i].coins > m_data.iapProducts[biggestIndex].coins)
                biggestIndex = i;
        }

        return m_data.iapProducts[biggestIndex];
    }

    /// <summary>
    /// First product labelled MostPopular in array order, or null if none is.
    /// </summary>
    public IapProductInfo GetMostPopularProductInfo()
    {
        for (int i = 0; i < m_data.iapProducts.Length; i++)
        {
            if (m_data.iapProducts[i].label == IapProductLabel.MostPopular)
                return m_data.iapProducts[i];
        }

        return null;
    }

    /// <summary>
    /// Picks the product whose coins cover the shortfall with the least surplus. With coins [100,
    /// 500, 1200] and 300 missing, it returns the 500 product (surplus 200). Missing 2000 matches
    /// nothing and returns the first product, as does any missingCoins of 0 or less.
    /// </summary>
    public string GetProductIdForNotEnoughCoins(int missingCoins)
    {
        string result = m_data.iapProducts[0].productId;

        if (missingCoins > 0)
        {
            int minCoinsDifference = int.MaxValue;

            for (int i = 0; i < m_data.iapProducts.Length; i++)
            {
                int coins = m_data.iapProducts[i].coins;
                // The strict less-than keeps the earlier product when two surpluses are equal.
                if (coins >= missingCoins && coins - missingCoins < minCoinsDifference)
                {
                    minCoinsDifference = m_data.iapProducts[i].coins - missingCoins;
                    result = m_data.iapProducts[i].productId;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Pretty-printed with "\n" line endings, so the output is the same on every platform.
    /// </summary>
    public string GetJsonData()
    {
        return JsonWriter.Serialize(m_data, new JsonWriterSettings { PrettyPrint = true, NewLine = "\n" });
    }

    // Utility function (called from editor)
    public void FillLevelOrder(GameManager gameManager)
    {
        m_data.levelOrder = gameManager.Levels.Select(x => new LevelInfo { levelDataName = x.Name }).ToArray();
        // Hashes the same comma-joined form that LevelOrderStrData uses, so the stored hash
        // follows the level names and their order.
        m_data.levelOrderHash = string.Join(",", m_data.levelOrder.Select(x => x.levelDataName).ToArray()).GetHashCode();
    }
}
