using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Item = GameConfig.ItemTypes;

// The scene "Boot": the managers that live through the game, the popup canvas and FirstStart.
public static class BootScene
{
    public static void Build()
    {
        // Awake runs in the order the objects are made: the data holders come before their readers.
        Root<GameProgress>();
        Root<Inventory>();
        Root<Localizer>();
        PuzzleDataContent.Fill(Root<PuzzleData>());
        GameConfig config = Root<GameConfig>();
        foreach (Type type in new[] { typeof(GameClient), typeof(AssetDownloader), typeof(PaymentManager), typeof(LeaderboardManager),
            typeof(SocialFriends), typeof(MailboxManager), typeof(NotificationManager), typeof(AdsManager), typeof(GiftCodeHandler),
            typeof(AchievementManager), typeof(TwitterManager), typeof(FlurryManager), typeof(PromoPackManager) })
        {
            SceneBuilder.Create(type.Name, null, type);
        }

        GameManager gameManager = Root<GameManager>();
        SceneBuilder.Set(gameManager, "m_branches", new[] { Branch("", true, "main"), Branch("TreasureHunt", false, "treasurehunt") });
        SceneBuilder.Set(config, "m_data", LocalConfig());
        config.FillLevelOrder(gameManager);

        BuildPopupManager();

        SceneBuilder.Create("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        Root<FirstStart>();
    }

    static T Root<T>() where T : Component
    {
        return SceneBuilder.Add<T>(typeof(T).Name, null);
    }

    static LevelsBranch Branch(string dataKey, bool isMain, string folder)
    {
        LevelsBranch branch = new LevelsBranch();
        SceneBuilder.Set(branch, "m_dataKey", dataKey);
        SceneBuilder.Set(branch, "m_isMain", isMain);
        return SceneBuilder.Set(branch, "m_levels", LevelFiles.LoadBranch(folder));
    }

    static GameConfig.ConfigData LocalConfig()
    {
        float[] ramp = { 0f, 0.5f, 1f };
        return new GameConfig.ConfigData
        {
            configId = "local",
            discountLevels = new[] { 0f, 0.2f, 0.4f },
            discountBoosterProbabilities = ramp,
            discountTurnsProbabilities = ramp,
            shopProducts = new[]
            {
                Product("prismatic", 12, Item.Prismatic), Product("golden_hammer", 12, Item.GoldenHammer),
                Product("midas_touch", 12, Item.MidasTouch), Product("undo", 5, Item.Undo), Product("extra_turns", 9, Item.Turns),
                Product("extra_time", 9, Item.Time), Product("refill_hearts", 12, Item.Hearts)
            },
            iapProducts = new[]
            {
                Iap("coinsbundle1_99", 20, GameConfig.IapProductLabel.None), Iap("coinsbundle4_99", 70, GameConfig.IapProductLabel.MostPopular),
                Iap("coinsbundle8_99", 140, GameConfig.IapProductLabel.None), Iap("coinsbundle19_99", 310, GameConfig.IapProductLabel.None),
                Iap("coinsbundle39_99", 640, GameConfig.IapProductLabel.BestValue)
            },
            ranks = new[] { Rank(10, Item.Prismatic), Rank(30, Item.GoldenHammer), Rank(60, Item.MidasTouch) },
            branchParams = new[]
            {
                new GameConfig.LevelsBranchParams { StartDateUtc = DateTime.MinValue },
                new GameConfig.LevelsBranchParams { StartDateUtc = new DateTime(2026, 1, 1), levelPeriodSeconds = 7 * 24 * 3600 }
            }
        };
    }

    static GameConfig.ItemProductInfo Product(string id, int price, Item type)
    {
        return new GameConfig.ItemProductInfo { itemProductId = id, priceHardCoins = price, itemType = type, count = type == Item.Turns ? 3 : 1 };
    }

    static GameConfig.IapProductInfo Iap(string id, int coins, GameConfig.IapProductLabel label)
    {
        return new GameConfig.IapProductInfo { productId = id, coins = coins, label = label };
    }

    static GameConfig.Rank Rank(int stars, Item reward)
    {
        return new GameConfig.Rank { stars = stars, coins = stars, rewards = new List<GameConfig.RankRewardInfo> { new GameConfig.RankRewardInfo { itemType = reward, count = 1 } } };
    }

    static RectTransform Rect(string name, Transform parent, bool stretch, params Type[] components)
    {
        RectTransform rect = (RectTransform)SceneBuilder.Create(name, parent, components.Prepend(typeof(RectTransform)).ToArray()).transform;
        if (stretch)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
        }
        return rect;
    }

    static void BuildPopupManager()
    {
        RectTransform canvas = Rect("PopupManager", null, false, typeof(Canvas));
        canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
        Camera camera = SceneBuilder.Add<Camera>("PopupCamera", canvas);
        camera.depth = 1f;
        camera.cullingMask = 1 << 5;
        SceneBuilder.Create("EventSystem", canvas, typeof(EventSystem), typeof(StandaloneInputModule));
        SceneBuilder.Create("Audio", canvas, typeof(AudioManager));

        GameObject bottomHud = Rect("BottomHud", canvas, true).gameObject;
        PromoPackButton promoButton = Rect("PromoPackButton", bottomHud.transform, false, typeof(PromoPackButton)).GetComponent<PromoPackButton>();
        SceneBuilder.AutoWire(promoButton);
        HudTop hudTop = BuildHudTop(canvas);
        OverlayBase gray = Overlay("OverlayGray", canvas, 0.6f);
        OverlayBase invisible = Overlay("OverlayInvisible", canvas, 0f);
        OverlayBase curtain = BuildCurtain(canvas);
        RectTransform popupsRoot = Rect("Popups", canvas, true);
        OverlayBase dynamic = Overlay("OverlayDynamic", popupsRoot, 0.6f);
        OverlayBase server = Overlay("OverlayServerInteraction", canvas, 0.6f);
        OverlayBase pleaseWait = Overlay("OverlayPleaseWait", canvas, 0.6f);

        PopupManager manager = canvas.gameObject.AddComponent<PopupManager>();
        AnimationCurve curve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        var fields = new Dictionary<string, object>
        {
            { "m_openCurve", curve }, { "m_closeCurve", curve }, { "m_overlayGray", gray }, { "m_overlayCurtain", curtain },
            { "m_overlayInvisible", invisible }, { "m_overlayServerInteraction", server }, { "m_overlayPleaseWait", pleaseWait },
            { "m_dynamicOverlay", dynamic }, { "m_popupsRoot", popupsRoot }, { "m_bottomHud", bottomHud }, { "m_hudTop", hudTop },
            { "m_promoButton", promoButton }, { "m_popupCamera", camera }, { "m_popupPrefabs", PopupPrefabs() }
        };
        foreach (var field in fields)
        {
            SceneBuilder.Set(manager, field.Key, field.Value);
        }
        RewardParts.Build(manager, hudTop);
        DebugPanel debugPanel = SceneBuilder.AutoWire(SceneBuilder.AutoWire(manager).DebugPanel);
        SettingsParts.WireManagers(manager);
        foreach (string button in new[] { "m_currentNetworkButton", "m_isDummyConnectedButton" })
        {
            SceneBuilder.Add<Text>("Text", ((Component)SceneBuilder.Get(debugPanel, button)).transform);
        }
    }

    static OverlayBase Overlay(string name, Transform parent, float alpha)
    {
        RectTransform rect = Rect(name, parent, true, typeof(Image), typeof(OverlayBase));
        rect.gameObject.SetActive(false);
        Image image = rect.GetComponent<Image>();
        image.color = new Color(0f, 0f, 0f, 0f);
        OverlayBase overlay = rect.GetComponent<OverlayBase>();
        SceneBuilder.Set(overlay, "m_background", image);
        return SceneBuilder.Set(overlay, "m_alpha", alpha);
    }

    // The curtain carries the loading screen: one child (faded by LoadingScreen) with the world info and the power-up tips.
    static OverlayBase BuildCurtain(Transform parent)
    {
        OverlayBase curtain = Overlay("OverlayCurtain", parent, 1f);
        RectTransform content = Rect("LoadingScreen", curtain.transform, true, typeof(CanvasGroup));
        content.GetComponent<CanvasGroup>().alpha = 0f;
        LoadingScreen loadingScreen = curtain.gameObject.AddComponent<LoadingScreen>();
        RectTransform worldInfo = Rect("WorldInfo", content, true);
        SceneBuilder.Set(loadingScreen, "m_worldInfo", worldInfo.gameObject);
        SceneBuilder.Set(loadingScreen, "m_worldTitle", Rect("WorldTitle", worldInfo, false, typeof(Text)).GetComponent<Text>());
        SceneBuilder.Set(loadingScreen, "m_worldGemSprite", Rect("WorldGem", worldInfo, false, typeof(Image)).GetComponent<Image>());
        SceneBuilder.Set(loadingScreen, "m_worldGemDescription", Rect("WorldGemDescription", worldInfo, false, typeof(Text)).GetComponent<Text>());
        string[] worlds = { "TITLE_BARCELONA", "TITLE_TAJ_MAHAL", "TITLE_ELDORADO", "MIAMI", "NORTHERN_LIGHTS" };
        SceneBuilder.Set(loadingScreen, "m_worldInfos", worlds.Select(w => new LoadingScreen.WorldInfo
        {
            m_worldTitleTID = "TID_" + w,
            m_worldGemSprite = new Sprite(),
            m_worldGemDescriptionTID = "TID_NEW_WORLD_" + w.Replace("TITLE_", "")
        }).ToList());
        string[] powerups = { "Prismatic", "GoldenHammer", "MidasTouch" };
        SceneBuilder.Set(loadingScreen, "m_powerupInfos", powerups.Select(p => new LoadingScreen.PowerupInfo
        {
            m_powerup = Rect("PowerupTip" + p, content, true, typeof(Image)).gameObject
        }).ToList());
        return curtain;
    }

    static HudTop BuildHudTop(Transform parent)
    {
        HudTop hudTop = Rect("HudTop", parent, true, typeof(HudTop)).GetComponent<HudTop>();
        RectTransform stars = Counter(hudTop, "m_starsCounter", -200f);
        SceneBuilder.Set(hudTop, "m_starsCounterText", Rect("Stars", stars, false, typeof(Text), typeof(StarsCounter)));
        RectTransform lives = Counter(hudTop, "m_lifesCounter", 0f);
        Rect("Lives", lives, false, typeof(Text), typeof(LifeCounter));
        SceneBuilder.Set(hudTop, "m_textLifeTimer", Rect("LifeTimer", lives, false, typeof(Text)).GetComponent<Text>());
        Rect("Coins", Counter(hudTop, "m_coinsCounter", 200f), false, typeof(Text), typeof(CoinsCounter));
        SceneBuilder.Set(hudTop, "m_starTrack", Rect("StarTrack", hudTop.transform, false, typeof(StarTrackManager)));
        return SceneBuilder.AutoWire(hudTop);
    }

    // A counter hangs just above the top edge while closed; HudTop slides it down by its height to open it.
    static RectTransform Counter(HudTop hudTop, string field, float x)
    {
        RectTransform counter = Rect(field.Substring(2), hudTop.transform, false);
        counter.anchorMin = counter.anchorMax = new Vector2(0.5f, 1f);
        counter.anchoredPosition = new Vector2(x, counter.sizeDelta.y * 0.5f);
        SceneBuilder.Set(hudTop, field, counter);
        return counter;
    }

    // The level popups keep the curtain up while the next scene loads; their side panels have no overlay of their own.
    static readonly string[] s_curtainPopups = { "PopupLevelInfo", "PopupLevelFailed", "PopupLevelComplete", "PopupLevelPause" };
    static readonly string[] s_sidePopups = { "PopupLevelBrief", "PopupLeaderboard", "PopupCharacterChallenge" };
    static readonly string[] s_counterPopups = { "PopupShop", "PopupOutOfHearts", "PopupOutOfTurns", "PopupBuyBooster", "PopupNotEnoughCoins", "PopupExtraBoosterOrTurns" };
    static readonly string[] s_dynamicPopups = { "PopupGenericError", "PopupShop", "PopupBuyBooster", "PopupNotEnoughCoins" };

    // What the popups' code needs on their objects beyond blank references: popup, field, components to add.
    static readonly (string, string, Type)[] s_parts =
    {
        ("PopupSettings", "m_buttonSound", typeof(MuteButton)), ("PopupSettings", "m_buttonSoundSfx", typeof(MuteButton)),
        ("PopupLevelPause", "m_buttonMute", typeof(MuteButton)), ("PopupLevelPause", "m_buttonMuteSfx", typeof(MuteButton)),
        ("PopupEpisodeUnlocked", "m_twitterButton", typeof(Button)), ("PopupRankReward", "m_buttonClaim", typeof(Button)),
        ("PopupRankReward", "m_rewardsBackground", typeof(Animator)), ("PopupMainMenuPromo", "m_rawImage", typeof(AspectRatioFitter))
    };

    static List<GameObject> PopupPrefabs()
    {
        var prefabs = new List<GameObject>();
        foreach (Type type in typeof(PopupBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(PopupBase)) && !t.IsAbstract).OrderBy(t => t.Name))
        {
            GameObject prefab = Engine.Prefab(type.Name);
            prefab.AddComponent<RectTransform>();
            PopupBase popup = (PopupBase)prefab.AddComponent(type);
            if (type == typeof(PopupMessages))
            {
                MailboxRows.Wire((PopupMessages)popup);
            }
            if (type == typeof(PopupLevelInfo))
            {
                SceneBuilder.Set(popup, "m_stars", Enumerable.Range(1, 3).Select(i => SceneBuilder.Add<Image>("Star" + i, prefab.transform)).ToArray());
            }
            if (type == typeof(PopupShop))
            {
                ProductButtonBase button = SceneBuilder.AutoWire(Engine.Prefab("ProductButton").AddComponent<ProductButtonBase>());
                Array.ForEach(new[] { "m_purchaseButtonPrefab", "m_purchaseButtonLargePrefab", "m_purchaseButtonPromoPackPrefab" }, f => SceneBuilder.Set(popup, f, button));
            }
            SceneBuilder.AutoWire(popup);
            foreach (var (popupName, field, component) in s_parts.Where(p => p.Item1 == type.Name))
            {
                object part = SceneBuilder.Get(popup, field);
                (part as GameObject ?? ((Component)part).gameObject).AddComponent(component);
            }
            SettingsParts.WirePopup(popup);
            if (s_curtainPopups.Contains(type.Name))
            {
                SceneBuilder.Set(popup, "m_overlayType", PopupManager.OverlayType.Curtain);
            }
            if (s_sidePopups.Contains(type.Name) || s_dynamicPopups.Contains(type.Name))
            {
                SceneBuilder.Set(popup, "m_overlayType", PopupManager.OverlayType.None);
            }
            SceneBuilder.Set(popup, "m_isUsingDynamicOverlay", s_dynamicPopups.Contains(type.Name));
            SceneBuilder.Set(popup, "m_isControllingCounters", s_counterPopups.Contains(type.Name));
            prefabs.Add(prefab);
        }
        return prefabs;
    }
}
