using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Ralriro;
using TwitterKit;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Settings, audio, feedback, notifications, analytics, ads, game services and the debug panel (issue 12),
// against the stand-in game server on a free loopback port.
public class SettingsTests : IDisposable
{
    readonly GameServer m_server;

    static PopupManager Popups { get { return PopupManager.Instance; } }

    public SettingsTests()
    {
        m_server = TestGame.StartServer();
    }

    public void Dispose()
    {
        TestGame.StopServer(m_server);
        Environment.SetEnvironmentVariable("GAME_BUILD_TYPE", null);
    }

    static void ToMap(string prefsFile = null)
    {
        TestGame.Boot(false, prefsFile);
        TestGame.Until(() => TestGame.OnMap);
        Engine.Run(3f);
        CloseAll();
    }

    // The map may announce something of its own (treasure hunt, promo ...) first.
    static void CloseAll()
    {
        TestGame.Until(() =>
        {
            Popups.CloseAllPopups();
            return !Popups.IsAnyPopupOpen();
        });
    }

    static T Open<T>() where T : PopupBase
    {
        T popup = Popups.GetPopup<T>();
        popup.Open();
        TestGame.Until(() => TestGame.Opened(popup));
        return popup;
    }

    static bool IsOpened<T>() where T : PopupBase
    {
        return TestGame.Opened(Popups.GetPopup<T>());
    }

    static string Text(Component owner, string field)
    {
        return ((Text)SceneBuilder.Get(owner, field)).text;
    }

    [Fact]
    public void SettingsMuteMusicAndSoundKeptOverARestartAndOpenCredits()
    {
        string prefs = TestGame.NewPrefsFile();
        ToMap(prefs);
        PopupSettings settings = Open<PopupSettings>();
        Button music = (Button)SceneBuilder.Get(settings, "m_buttonSound");
        music.Press();
        Assert.True(Fabric.FabricManager.Instance.GetComponentByName("FabricAudio_Music").Mute);
        Assert.False(Fabric.FabricManager.Instance.GetComponentByName("FabricAudio_Sfx").Mute);
        Assert.True(((GameObject)SceneBuilder.Get(music.GetComponent<MuteButton>(), "m_iconOff")).activeSelf);
        settings.HowToPlay();
        TestGame.Until(() => IsOpened<PopupCredits>());
        Assert.StartsWith("How to play", Text(Popups.GetPopup<PopupCredits>(), "m_text"));
        Popups.GetPopup<PopupCredits>().Close();

        PopupLevelPause pause = Popups.GetPopup<PopupLevelPause>();
        pause.UpdateModel(0, null, null, null);
        CloseAll();
        Open<PopupLevelPause>();
        ((Button)SceneBuilder.Get(pause, "m_buttonMuteSfx")).Press();
        Assert.True(Fabric.FabricManager.Instance.GetComponentByName("FabricAudio_Sfx").Mute);

        ToMap(prefs);
        Assert.False(AudioManager.Instance.IsMusicOn());
        Assert.False(AudioManager.Instance.IsSfxOn());
        Open<PopupSettings>();
        Assert.True(((GameObject)SceneBuilder.Get(((Button)SceneBuilder.Get(Popups.GetPopup<PopupSettings>(), "m_buttonSoundSfx")).GetComponent<MuteButton>(), "m_iconOff")).activeSelf);
    }

    [Fact]
    public void AppRaterLeadsToFeedbackWhichReachesTheServer()
    {
        ToMap();
        Open<PopupAppRator>().OnFeedback();
        TestGame.Until(() => IsOpened<PopupFeedback>());
        PopupFeedback feedback = Popups.GetPopup<PopupFeedback>();
        ((Text)SceneBuilder.Get(feedback, "m_textFeedback")).text = "More levels please";
        feedback.OnSend();

        var players = (IDictionary)typeof(GameServer).GetField("m_players", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_server);
        TestGame.Until(() => players.Values.Cast<object>().Any(p => ((System.Collections.Generic.List<string>)p.GetType().GetField("feedback").GetValue(p)).Contains("More levels please")));
        GameProgress.Instance.SetLastLevelIndex(40);
        Assert.False(GameProgress.Instance.HasToShowAppRater());
    }

    [Fact]
    public void AppRaterRateOpensTheStoreAndLaterPostpones()
    {
        ToMap();
        GameProgress.Instance.SetLastLevelIndex(10);
        Assert.True(GameProgress.Instance.HasToShowAppRater());
        Open<PopupAppRator>().OnLater();
        Assert.False(GameProgress.Instance.HasToShowAppRater());
        CloseAll();
        Open<PopupAppRator>().OnRate();
        Assert.StartsWith("market://", Application.openedURL);
        GameProgress.Instance.SetLastLevelIndex(30);
        Assert.False(GameProgress.Instance.HasToShowAppRater());
    }

    [Fact]
    public void NotificationsRegisterForPushAndScheduleWhileInTheBackground()
    {
        ToMap();
        AndroidJavaObject.Calls.Clear();
        Inventory.Instance.SpendLives(1);
        Engine.Pause(true);
        Assert.DoesNotContain(AndroidJavaObject.Calls, c => c.Contains("ScheduleNotification"));

        Open<PopupNotifications>().OnYes();
        Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("RegisterGCMService(NotificationManager, OnGCMTokenReceived"));
        Assert.NotNull(Hatch.ServiceNotifications);
        Assert.False(GameProgress.Instance.HasToShowNotificationDialog());

        GameProgress.Instance.DailyRewardNextTimeMillis = DateTimeOffset.UtcNow.AddHours(5).ToUnixTimeMilliseconds();
        AndroidJavaObject.Calls.Clear();
        Engine.Pause(true);
        Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("ScheduleNotification(1,") && c.Contains("Your hearts are full"));
        Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("ScheduleNotification(2,") && c.Contains("Your daily reward"));
        Engine.Pause(false);
        Assert.Contains(AndroidJavaObject.Calls, c => c.EndsWith("CancelNotification(1)"));
    }

    [Fact]
    public void AnalyticsEventsReachFlurryTheSdkAndAdjust()
    {
        ToMap();
        int adjusted = Hatch.ServiceAdjust.Tracked.Count(e => e == AppTrack.Event.AdjustPlayed5GameCounter);

        GameProgress.Instance.SetLastLevelIndex(4);
        GameManager.Instance.StartLevel(4);
        TestGame.Until(() => LevelManager.Instance != null && Engine.ActiveScene == GameManager.LEVEL_SCENE_NAME);
        Engine.Run(2f);
        Popups.DebugPanel.ThreeStarLevel();
        TestGame.Until(() => FlurryManager.Instance.LoggedEvents.Any(e => e.Key == "level_complete"));
        Assert.Equal("Level005", FlurryManager.Instance.LoggedEvents.Last(e => e.Key == "level_complete").Value["level_data_name"]);
        Assert.Contains("level_complete", Analytics.Logged);
        Assert.Equal(adjusted + 1, Hatch.ServiceAdjust.Tracked.Count(e => e == AppTrack.Event.AdjustPlayed5GameCounter));
    }

    [Fact]
    public void HouseAdShowsOnTheMapTracksImpressionAndClick()
    {
        TestGame.Boot(false);
        Assert.True(Hatch.ServiceAds.Deliver(PopupMainMenuPromo.Placement));
        Assert.False(Hatch.ServiceAds.Deliver("OtherPlacement"));
        PopupMainMenuPromo promo = Popups.GetPopup<PopupMainMenuPromo>();
        TestGame.Until(() => Engine.ActiveScene == GameManager.MAP_SCENE_NAME && IsOpened<PopupMainMenuPromo>());
        Assert.Equal(320, ((RawImage)SceneBuilder.Get(promo, "m_rawImage")).texture.width);
        Assert.Equal("MainMenuPopup Impression", Hatch.ServiceAds.Tracked.Last());

        promo.HandleAdClick();
        Assert.Equal("MainMenuPopup Click", Hatch.ServiceAds.Tracked.Last());
        TestGame.Until(() => !promo.IsOpened());
        Assert.Null(((RawImage)SceneBuilder.Get(promo, "m_rawImage")).texture);
        Assert.False(promo.ShowAd());
    }

    [Fact]
    public void GamerServicesOpenAchievementsAndLeaderboardsAndCloseOnSignOut()
    {
        ToMap();
        PopupGamerServices services = Open<PopupGamerServices>();
        services.OnAchievements();
        Assert.Equal("achievements", Social.ShownUI);
        services.OnLeaderboards();
        Assert.Equal("leaderboards", Social.ShownUI);
        AchievementManager.Instance.ReportUnlocked("sendlife");
        Assert.Equal(100.0, Social.Achievements["sendlife"]);

        Social.localUser.SignOut();
        TestGame.Until(() => !services.IsOpened());
        Popups.DebugPanel.ServerResetAchievements();
        Assert.Empty(Social.Achievements);
    }

    [Fact]
    public void OtherPopupsShowTheirTextsAndActions()
    {
        Environment.SetEnvironmentVariable("GAME_BUILD_TYPE", "debug");
        ToMap();
        PopupEpisodeUnlocked episode = Popups.GetPopup<PopupEpisodeUnlocked>();
        episode.UpdateModel(0);
        Open<PopupEpisodeUnlocked>();
        Assert.Equal("Barcelona", Text(episode, "m_title"));
        int tweets = Twitter.Tweets.Count;
        episode.Tweet();
        Assert.Equal(GameConfig.Instance.IsTwitterEnabled ? tweets + 1 : tweets, Twitter.Tweets.Count);
        Assert.True(((GameObject)SceneBuilder.Get(episode, "m_twitterButton")).GetComponent<Button>().interactable);
        episode.Close();

        CloseAll();
        Open<PopupFacebookPromo>().CloseAndPostpone();
        Assert.False(GameProgress.Instance.HasToShowFacebookPromoDialog(GameProgress.Instance.LastLevelIndex + 9));

        PopupGenericError error = Popups.GetPopup<PopupGenericError>();
        foreach (var mode in new[] { (PopupGenericError.Mode.NoInternetConnection, "No internet"), (PopupGenericError.Mode.AdsNotAvailable, "No video"), (PopupGenericError.Mode.OtherError, "Coming soon") })
        {
            CloseAll();
            error.UpdateModel(mode.Item1, "TID_DESCR_COMING_SOON");
            Open<PopupGenericError>();
            Assert.StartsWith(mode.Item2, Text(error, "m_errorDescription"));
            error.Close();
        }

        CloseAll();
        Open<PopupUndo>();
        Assert.Equal("5", Text(Popups.GetPopup<PopupUndo>(), "m_price"));
        Popups.GetPopup<PopupUndo>().Close();
        CloseAll();
        Open<PopupCytavikNews>();
        Open<PopupSettings>().AlbumGiveaway();
        TestGame.Until(() => !Popups.GetPopup<PopupCytavikNews>().IsOpened() && IsOpened<PopupAlbumGiveaway>());
        PopupAlbumGiveaway album = Popups.GetPopup<PopupAlbumGiveaway>();
        album.OnClaim();
        TestGame.Until(() => Text(album, "m_code").Length > 0);
        Assert.Equal(GiftCodeHandler.Instance.Code, Text(album, "m_code"));
        Assert.False(((Button)SceneBuilder.Get(album, "m_buttonClaim")).gameObject.activeSelf);
    }

    [Fact]
    public void DebugPanelTogglesWithPAndItsButtonsWork()
    {
        Environment.SetEnvironmentVariable("GAME_BUILD_TYPE", "debug");
        TestGame.Boot(true);
        TestGame.Until(() => Engine.ActiveScene == GameManager.LEVEL_SCENE_NAME && !Popups.IsCurtainOverlayActive());
        DebugPanel panel = Popups.DebugPanel;
        Input.PressKey(KeyCode.P);
        Engine.Frame();
        Engine.Frame();
        Assert.True(panel.gameObject.activeSelf);
        StringAssert(panel, "Lives      " + Inventory.Instance.LivesCount);

        panel.OnLevelPause();
        TestGame.Until(() => IsOpened<PopupLevelPause>());
        Popups.GetPopup<PopupLevelPause>().OnContinue();
        panel.ServerGetStatus();
        TestGame.Until(() => Text(panel, "m_serverOutput").Contains("\"coins\""));
        panel.Map();
        TestGame.Until(() => Engine.ActiveScene == GameManager.MAP_SCENE_NAME);
        panel.OnShop();
        TestGame.Until(() => IsOpened<PopupShop>());

        Input.PressKey(KeyCode.P);
        Engine.Frame();
        Engine.Frame();
        Assert.False(panel.gameObject.activeSelf);
    }

    static void StringAssert(DebugPanel panel, string part)
    {
        TestGame.Until(() => Text(panel, "m_inventory").Contains(part));
    }
}
