using System;
using System.IO;
using System.Linq;
using System.Threading;
using Ralriro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Issue 11: daily wheel, star track and rank rewards, treasure hunt, promo packs, gift codes.
public class RewardsTests : IDisposable
{
    readonly GameServer m_server;

    public RewardsTests()
    {
        m_server = TestGame.StartServer();
        Identity.AccountId = "player-1";
    }

    public void Dispose()
    {
        TestGame.StopServer(m_server);
    }

    static PopupManager Popups { get { return PopupManager.Instance; } }

    static void Boot()
    {
        TestGame.Boot(false);
        TestGame.Until(() => PromoPackManager.Instance.IsCurrentPackReady);
    }

    [Fact]
    public void DailyWheelSpinsFreeThenForAVideoAndCreditsTheServersWin()
    {
        Boot();
        PopupDailyReward wheel = Popups.GetPopup<PopupDailyReward>();
        Popups.DebugPanel.OnDailyReward();
        TestGame.Until(() => TestGame.Field<Button>(wheel, "m_buttonSpin").gameObject.activeSelf);

        foreach (bool video in new[] { false, true })
        {
            int coins = Inventory.Instance.HardCoinsCount;
            if (video)
            {
                wheel.OnSpinVideo();
            }
            else
            {
                wheel.OnSpin();
            }
            TestGame.Until(() => TestGame.Field<srv.SpinDailyResponse>(wheel, "m_lastResponse") != null && TestGame.Field<Button>(wheel, "m_buttonSpinVideo").gameObject.activeSelf);
            var answer = TestGame.Field<srv.SpinDailyResponse>(wheel, "m_lastResponse");
            Assert.Equal(answer.winAmount.ToString(), TestGame.Field<Text>(wheel, "m_rewardText").text);
            TestGame.Until(() => Inventory.Instance.HardCoinsCount == coins + answer.winAmount);
            float angle = 360f - TestGame.Field<Image>(wheel, "m_wheel").transform.localRotation.eulerAngles.z;
            Assert.InRange((angle - 180f - 72f * answer.spinnerIndex + 720f + 20f) % 360f, 0f, 40f);
            Assert.False(GameProgress.Instance.IsDailyRewardSpinAvailable);
        }
    }

    [Fact]
    public void DailySpinRefusedByTheServerShowsTheError()
    {
        Boot();
        bool spun = false;
        GameClient.Instance.SpinDailyReward(false, (error, answer) => spun = true);
        TestGame.Until(() => spun);
        GameProgress.Instance.DailyRewardNextTimeMillis = 0;
        PopupDailyReward wheel = Popups.GetPopup<PopupDailyReward>();
        Popups.DebugPanel.OnDailyReward();
        TestGame.Until(() => TestGame.Field<Button>(wheel, "m_buttonSpin").gameObject.activeSelf);
        wheel.OnSpin();
        TestGame.Until(() => Popups.GetPopup<PopupGenericError>().IsOpened() && !wheel.IsOpened());
    }

    static System.Collections.IEnumerator AfterLevelOnMap(StarTrackManager track, int addedStars)
    {
        yield return track.OpenIfClosed();
        yield return track.HighlightPlayerElement();
        yield return track.AddStarsAndAnimate(addedStars);
        yield return track.UnHighlightPlayerElement();
        yield return track.ShowRankRewardPopup(true);
    }

    static float RowY(string name)
    {
        return StarTrackManager.Instance.GetComponentsInChildren<StarTrackItem>().Single(i => i.name == name).transform.localPosition.y;
    }

    [Fact]
    public void StarsGainedMoveThePlayerPastARankWhoseRewardIsClaimed()
    {
        Boot();
        TestGame.Until(() => Application.loadedLevelName == GameManager.MAP_SCENE_NAME && StarTrackManager.Instance.gameObject.activeInHierarchy);
        GameProgress.Instance.SetLevelStars("Level001", 3);
        GameProgress.Instance.SetLevelStars("Level002", 2);
        GameProgress.Instance.SetLevelStars("Level003", 2);
        GameManager.Instance.MapEvents.Add(new MapEventLevelCompleted { m_levelIndex = 2 });
        StarTrackManager track = StarTrackManager.Instance;
        int prismatics = Inventory.Instance.GetCountOfPrismatics();
        track.StartCoroutine(AfterLevelOnMap(track, 2));
        TestGame.Until(() => track.IsStartrackOpen());
        Assert.True(RowY("You") < RowY("Rank1"));

        PopupFirstRankTutorial tutorial = Popups.GetPopup<PopupFirstRankTutorial>();
        TestGame.Until(() => tutorial.IsOpened());
        Assert.True(RowY("You") > RowY("Rank1") && RowY("You") < RowY("Rank2") && RowY("ComingSoon") > RowY("Rank5"));
        tutorial.Close();
        PopupRankReward reward = Popups.GetPopup<PopupRankReward>();
        TestGame.Until(() => reward.IsOpened() && !tutorial.IsOpened());
        reward.ClaimReward();
        reward.OnBackButtonPress();
        TestGame.Until(() => !reward.IsOpened());
        Assert.Equal(prismatics + 1, Inventory.Instance.GetCountOfPrismatics());
        Assert.False(track.HasPassedRank(7, 11));
        Assert.True(track.HasPassedRank(7, 12));
    }

    // Branch 1 starts the given seconds ago, one level per 120 s, an expired level is off.
    static void TreasureHuntStarted(int secondsAgo)
    {
        SceneBuilder.Set(GameConfig.Instance, "m_debugBranchParams", new[]
        {
            new GameConfig.LevelsBranchParams { StartDateUtc = DateTime.MinValue },
            new GameConfig.LevelsBranchParams { StartDateUtc = DateTime.UtcNow.AddSeconds(-secondsAgo), disableIfExpired = true, levelPeriodSeconds = 120 }
        });
        GameManager.Instance.GoToMap();
        TestGame.Until(() => TreasureHuntManager.Instance != null && !Popups.CurtainOverlay.gameObject.activeSelf);
        PopupTreasureHunt announcement = Popups.GetPopup<PopupTreasureHunt>();
        TestGame.Until(() => announcement.IsOpened());
        Assert.Contains("treasure hunt", TestGame.Field<Text>(announcement, "m_description").text);
        announcement.Close();
        TestGame.Until(() => !announcement.IsOpened());
    }

    [Fact]
    public void ChestOfTheAliveTreasureHuntLevelStartsItAndItsStarsReachTheTrack()
    {
        Boot();
        GameProgress.Instance.SetLevelStars("Level001", 3);
        TreasureHuntStarted(10);
        TreasureHuntChest chest = TreasureHuntManager.Instance.Chests[0];
        Assert.True(chest.gameObject.activeSelf);
        TestGame.Tap(Camera.main, chest.GetComponent<Collider>().bounds.center);
        PopupLevelInfo info = Popups.GetPopup<PopupLevelInfo>();
        TestGame.Until(() => info.IsOpened());
        Assert.Equal(1, GameManager.Instance.CurrentLevelsBranchIndex);
        info.OnPlay();
        TestGame.Until(() => LevelManager.Instance != null && LevelManager.Instance.CurrentStateName == "PlayerMove" && !Popups.IsCurtainOverlayActive());
        Assert.Equal("TreasureHunt001", GameManager.Instance.CurrentLevelDataName);
        LevelManager.Instance.DebugLevelComplete(3, 0);
        TestGame.Until(() => Popups.GetPopup<PopupLevelComplete>().IsOpened());
        Popups.GetPopup<PopupLevelComplete>().OnBackButtonPress();

        PopupFirstRankTutorial tutorial = Popups.GetPopup<PopupFirstRankTutorial>();
        TestGame.Until(() => tutorial.IsOpened(), 60);
        chest = TreasureHuntManager.Instance.Chests[0];
        Assert.Equal(new[] { "StarFull", "StarFull", "StarFull" }, chest.GetComponentsInChildren<MapStar>().Select(s => s.renderer.sharedMaterial.name));
        Assert.True(RowY("You") > RowY("Rank1"));
        Assert.Equal("6", TestGame.Find<StarsCounter>().GetComponent<Text>().text);
        tutorial.Close();
        TestGame.Until(() => Popups.GetPopup<PopupRankReward>().IsOpened());
        Popups.GetPopup<PopupRankReward>().ClaimReward();
        TestGame.Until(() => GameManager.Instance.MapEvents.Count == 0);
    }

    [Fact]
    public void ExpiredTreasureHuntLevelIsRefused()
    {
        Boot();
        TreasureHuntStarted(130);
        Assert.False(GameManager.Instance.IsLevelAlive(0, 1));
        Assert.False(TreasureHuntManager.Instance.Chests[0].gameObject.activeSelf);
        Assert.True(TreasureHuntManager.Instance.Chests[1].gameObject.activeSelf);
        Assert.Equal(1, GameManager.Instance.GetLevelIndexOfActiveTreasureHuntLevel());
    }

    [Fact]
    public void PromoPackFromTheAssetsRunsItsTimerAndIsSoldOnce()
    {
        Boot();
        PromoPackManager promo = PromoPackManager.Instance;
        Assert.False(promo.IsCurrentPackStarted);
        Popups.DebugPanel.OnPromoPack();
        PopupPromoPack popup = Popups.GetPopup<PopupPromoPack>();
        TestGame.Until(() => popup.IsOpened());
        Assert.True(promo.IsCurrentPackStarted);
        Assert.Equal("Starter Pack", TestGame.Field<Text>(popup, "m_title").text);
        Assert.Equal(4, TestGame.Field<RawImage>(popup, "m_image").texture.width);
        Engine.Run(1.1f);
        Assert.True(Popups.PromoPackButton.gameObject.activeSelf);

        popup.OnBuy();
        TestGame.Until(() => Popups.GetPopup<PopupShop>().IsOpened());
        EventManager.SendEvent(new EventCoinsPurchased { m_productId = promo.Config.itemProductId });
        Assert.False(promo.IsCurrentPackReady);
        Engine.Run(1.1f);
        Assert.False(Popups.PromoPackButton.gameObject.activeSelf);
        promo.LoadLocal("PromoPack", false);
        Assert.False(promo.IsCurrentPackReady);
    }

    [Fact]
    public void ExpiredPromoPackIsRefused()
    {
        Boot();
        PromoPackManager promo = PromoPackManager.Instance;
        promo.CurrentPack.StartLifeTimer();
        promo.Config.lifeTimeSeconds = 1;
        Thread.Sleep(1100);
        Engine.Frame();
        Assert.False(promo.IsCurrentPackReady);
        Assert.Equal(1, PlayerPrefs.GetInt("ppack.PromoPack.isKilled"));

        PlayerPrefs.DeleteKey("ppack.PromoPack.isKilled");
        PlayerPrefs.SetString("ppack.PromoPack.startTime", DateTime.Now.AddDays(-3).ToString());
        promo.LoadLocal("PromoPack", false);
        Assert.False(promo.IsCurrentPackReady);
        Assert.False(GameProgress.Instance.HasToShowPromoPackPopupAfter(10, GameProgress.PromoPrecondition.Map));
        Popups.GetPopup<PopupPromoPack>().Open();
        Engine.Run(1f);
        Assert.False(Popups.GetPopup<PopupPromoPack>().IsOpened());
    }

    [Fact]
    public void GiftCodeIsRedeemedOnceForThisInstall()
    {
        Boot();
        GiftCodeHandler gift = GiftCodeHandler.Instance;
        Assert.False(gift.HasToShowGiftCodeDialog(3));
        Assert.True(gift.HasToShowGiftCodeDialog(4));
        Assert.False(gift.HasToShowGiftCodeDialog(5));
        string code = null;
        gift.Redeem((error, c) => code = c);
        TestGame.Until(() => code != null);
        string installId = PlayerPrefs.GetString(GiftCodeHandler.KeyInstallId);
        byte[] hash = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(installId + "/" + gift.CodeType));
        Assert.Equal(Convert.ToHexString(hash, 0, 4), code);
        m_server.Stop();
        string again = null;
        gift.Redeem((error, c) => again = c);
        Assert.Equal(code, again);
    }
}
