using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Boosters in a level as the GameLevel scene joins them, buying against the stand-in game server.
public class BoosterTests : IDisposable
{
    readonly GameServer m_server;

    static LevelManager Level { get { return LevelManager.Instance; } }
    static Inventory Inventory { get { return Inventory.Instance; } }

    public BoosterTests()
    {
        m_server = TestGame.StartServer();
        TestGame.Boot(false);
        TestGame.Until(() => Engine.ActiveScene == GameManager.MAP_SCENE_NAME && !PopupManager.Instance.IsAnyPopupOpen());
    }

    public void Dispose()
    {
        TestGame.StopServer(m_server);
    }

    static int IndexOf(string levelName)
    {
        return GameManager.Instance.GetLevelIndexByLevelDataName(levelName);
    }

    // Plays the level, the player having reached the given one (boosters unlock at their tutorial levels).
    static void Play(string levelName, string reached)
    {
        GameProgress.Instance.SetLastLevelIndex(IndexOf(reached));
        GameManager.Instance.StartLevel(IndexOf(levelName));
        TestGame.Until(() => LevelManager.Instance != null && GameManager.Instance.CurrentLevelDataName == levelName && Level.CurrentStateName == "PlayerMove");
    }

    static T Booster<T>() where T : BoosterBase
    {
        return Level.GetComponentInChildren<T>();
    }

    static void TapCell(int column, int row)
    {
        TestGame.Tap(LevelCameras.MainCamera, Level.Grid.GetCellCenter(column, row));
    }

    static void Drop(int column)
    {
        int turn = Level.TurnIndex;
        TestGame.Release(column);
        TestGame.Until(() => Level.TurnIndex > turn && Level.CurrentStateName == "PlayerMove");
    }

    static SimpleItem At(int column, int row)
    {
        return Level.Grid[column, row].GetCellItem<SimpleItem>();
    }

    static int Mirrors()
    {
        return Level.Grid.GetComponentsInChildren<MirrorItem>().Length;
    }

    static bool Aiming()
    {
        return Level.GetComponentsInChildren<SpriteRenderer>().Any(r => r.name.StartsWith("CellHighlight"));
    }

    [Fact]
    public void GoldenHammerBreaksAMirrorAndSpendsAHammer()
    {
        Play("Level021", "Level021");
        GoldenHammerBooster hammer = Booster<GoldenHammerBooster>();
        Inventory.AddBoosters(PuzzleData.BoosterId.GoldenHammer, 2);
        GameProgress.Instance.SetLastLevelIndex(IndexOf("Level021") - 1);
        Assert.False(hammer.CanUseBooster());
        GameProgress.Instance.SetLastLevelIndex(IndexOf("Level021"));
        int mirrors = Mirrors();

        hammer.OnClick();
        Assert.Equal(mirrors, Level.GetComponentsInChildren<SpriteRenderer>().Count(r => r.name.StartsWith("CellHighlight")));
        Assert.True(TestGame.Find<GridHighlight>().transform.Find("Border").gameObject.activeSelf);
        TapCell(1, 1);
        TestGame.Until(() => Mirrors() == mirrors - 1 && Level.CurrentStateName == "PlayerMove");

        Assert.Equal(1, Inventory.GetBoostersCount(PuzzleData.BoosterId.GoldenHammer));
        Assert.Equal(15, Level.TurnsLeft);
        Assert.False(Aiming());

        hammer.OnClick();
        Assert.True(Aiming());
        TapCell(3, 7);
        Assert.False(Aiming());
        Assert.Equal(mirrors - 1, Mirrors());
        Assert.Equal(1, Inventory.GetBoostersCount(PuzzleData.BoosterId.GoldenHammer));
    }

    [Fact]
    public void HammerHintOnTheLastTurnUsesAHammerOrOffersToBuyOne()
    {
        Play("Level021", "Level021");
        GoldenHammerHint hint = TestGame.Find<GoldenHammerHint>();
        SpriteFontText counter = hint.GetComponentInChildren<SpriteFontText>();
        Engine.Run(0.5f);
        Assert.False(hint.IsVisble);

        Level.TurnsLeft = 1;
        Engine.Run(0.5f);
        Assert.True(hint.IsVisble);
        Assert.Equal("+", counter.Text);
        TestGame.Tap(LevelCameras.HudCamera, hint.transform.position);
        Engine.Run(0.3f);
        PopupBuyBooster popup = PopupManager.Instance.GetPopup<PopupBuyBooster>();
        TestGame.Until(() => TestGame.Opened(popup));
        Assert.False(Aiming());

        TestGame.SetServerCoins(20);
        popup.OnBuy();
        TestGame.Until(() => Aiming());
        Assert.Equal(20 - GameConfig.Instance.BoosterPrice(PuzzleData.BoosterId.GoldenHammer), Inventory.HardCoinsCount);
        Assert.Equal("1", counter.Text);
        TapCell(3, 1);
        TestGame.Until(() => Inventory.GetBoostersCount(PuzzleData.BoosterId.GoldenHammer) == 0 && !Aiming());
    }

    [Fact]
    public void PrismaticItemLinksWithEveryNeighbour()
    {
        Play("Level020", "Level020");
        Inventory.AddBoosters(PuzzleData.BoosterId.Prismatic, 1);
        BaseItem second = Level.TurnQueue.Items[1];

        Booster<PrismaticBooster>().OnClick();

        Assert.IsType<PrismaticItem>(Level.TurnQueue.Items[0]);
        Assert.Equal(second, Level.TurnQueue.Items[1]);
        Assert.Equal(0, Inventory.GetBoostersCount(PuzzleData.BoosterId.Prismatic));
        Drop(1);
        Assert.All(new[] { At(0, 1), At(1, 1), At(2, 1), At(1, 2) }, Assert.Null);
        Assert.Equal(Level.GetGroupScore(8), Level.Score);
    }

    [Fact]
    public void MidasTouchTurnsAGemToGoldWithoutTakingATurn()
    {
        Play("Level022", "Level022");
        Inventory.AddBoosters(PuzzleData.BoosterId.MidasTouch, 1);
        SimpleItem above = At(3, 1);
        int turn = Level.TurnIndex;

        Booster<MidasTouchBooster>().OnClick();
        TapCell(3, 0);
        TestGame.Until(() => At(3, 0) == above && Level.CurrentStateName == "PlayerMove");

        Assert.Equal(90, Level.Score);
        Assert.Equal(turn, Level.TurnIndex);
        Assert.Equal(15, Level.TurnsLeft);
        Assert.Equal(0, Inventory.GetBoostersCount(PuzzleData.BoosterId.MidasTouch));
    }

    [Fact]
    public void UndoRestoresThePreviousTurn()
    {
        Play("Level023", "Level023");
        UndoBooster undo = Booster<UndoBooster>();
        Inventory.AddBoosters(PuzzleData.BoosterId.Undo, 1);
        Assert.False(undo.CanUseBooster());
        string board = Describe();
        Drop(6);
        Assert.NotEqual(board, Describe());

        undo.OnClick();
        TestGame.Until(() => Level.CurrentStateName == "PlayerMove");

        Assert.Equal(board, Describe());
        Assert.Equal(0, Level.Score);
        Assert.Equal(0, Level.TurnIndex);
        Assert.Equal(15, Level.TurnsLeft);
        Assert.True(TestGame.Find<UndoEffect>() != null);
        Assert.Equal(0, Inventory.GetBoostersCount(PuzzleData.BoosterId.Undo));
        Assert.False(undo.CanUseBooster());
    }

    static string Describe()
    {
        return string.Join(" ", Enumerable.Range(0, Level.Grid.Count).Select(i => Level.Grid[i].GetCellItem<SimpleItem>())
            .Concat(Level.TurnQueue.Items.Cast<SimpleItem>()).Select(x => x == null ? "." : x.ColorIndex + "/" + x.SymbolIndex));
    }

    // The second failed try of a level offers its booster at a discount: bought for coins it is used at once.
    [Fact]
    public void FailedTriesOfferADiscountedBoosterUsedOnceBought()
    {
        Play("Level001", "Level023");
        PopupExtraBoosterOrTurns offer = PopupManager.Instance.GetPopup<PopupExtraBoosterOrTurns>();
        Assert.False(offer.IsOpened());
        PlayerPrefs.SetString(GameManager.KeyLastLevelFailed, "Level001");
        PlayerPrefs.SetInt(GameManager.KeyBoosterDiscountLevel, 2);
        Level.DebugLevelFailed();
        TestGame.Until(() => PopupManager.Instance.GetPopup<PopupLevelFailed>().IsOpened() && TestGame.Opened(PopupManager.Instance.GetPopup<PopupLevelFailed>()) && !PopupManager.Instance.IsCurtainOverlayActive());
        PopupManager.Instance.GetPopup<PopupLevelFailed>().OnRestart();
        TestGame.Until(() => TestGame.Opened(offer) && Level.CurrentStateName == "PlayerMove");
        int price = int.Parse(offer.GetComponentsInChildren<Text>().First(t => t.name == "m_priceText").text);
        Assert.True(price < GameConfig.Instance.BoosterPrice(PuzzleData.BoosterId.Prismatic));

        TestGame.SetServerCoins(10);
        offer.OnBuy();
        TestGame.Until(() => !offer.IsOpened() && Level.TurnQueue.Items[0] is PrismaticItem);
        Assert.Equal(10 - price, Inventory.HardCoinsCount);
        Assert.Equal(0, Inventory.GetBoostersCount(PuzzleData.BoosterId.Prismatic));
    }

    [Fact]
    public void OfferWithoutEnoughCoinsLeadsToBuyingTheBooster()
    {
        Play("Level007", "Level023");
        TestGame.SetServerCoins(0);
        PopupExtraBoosterOrTurns offer = PopupManager.Instance.GetPopup<PopupExtraBoosterOrTurns>();
        Assert.True(offer.UpdateModel(1));
        offer.Open();
        TestGame.Until(() => TestGame.Opened(offer));
        offer.OnBuy();
        PopupNotEnoughCoins coins = PopupManager.Instance.GetPopup<PopupNotEnoughCoins>();
        TestGame.Until(() => TestGame.Opened(coins));
        coins.OnClose();
        PopupBuyBooster popup = PopupManager.Instance.GetPopup<PopupBuyBooster>();
        TestGame.Until(() => TestGame.Opened(popup));
        Assert.Contains("Golden Hammer", popup.GetComponentsInChildren<Text>().Select(t => t.text));
        Assert.False(Aiming());
    }

    [Fact]
    public void RewardsAndPurchasesAddBoostersAndTheCountsFollow()
    {
        Play("Level001", "Level023");
        SpriteFontText counter = TestGame.Find<GoldenHammerHint>().GetComponentInChildren<SpriteFontText>();
        Assert.Equal("+", counter.Text);

        GameManager.Instance.ProsessGiveItem(GameConfig.ItemTypes.GoldenHammer, 2);
        Assert.Equal(2, Inventory.GetBoostersCount(PuzzleData.BoosterId.GoldenHammer));
        Assert.Equal("2", counter.Text);

        int price = GameConfig.Instance.BoosterPrice(PuzzleData.BoosterId.MidasTouch);
        TestGame.SetServerCoins(price + 3);
        PopupBuyBooster popup = PopupManager.Instance.GetPopup<PopupBuyBooster>();
        popup.UpdateModel(PuzzleData.BoosterId.MidasTouch);
        popup.Open();
        TestGame.Until(() => TestGame.Opened(popup));
        popup.OnBuy();
        TestGame.Until(() => Inventory.GetBoostersCount(PuzzleData.BoosterId.MidasTouch) == 1);
        Assert.Equal(3, Inventory.HardCoinsCount);

        TestGame.Until(() => !popup.IsOpened());
        popup.Open();
        TestGame.Until(() => TestGame.Opened(popup));
        popup.OnBuy();
        TestGame.Until(() => TestGame.Opened(PopupManager.Instance.GetPopup<PopupNotEnoughCoins>()));
        Assert.Equal(1, Inventory.GetBoostersCount(PuzzleData.BoosterId.MidasTouch));
    }
}
