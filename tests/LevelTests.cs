using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Plays levels through LevelManager as the GameLevel scene joins it; drops are mouse drags, as the host makes them.
public class LevelTests
{
    static LevelManager Level { get { return LevelManager.Instance; } }

    static Dictionary<string, object> Item(int color, int symbol)
    {
        return new Dictionary<string, object> { { "ColorIndex", color }, { "SymbolIndex", symbol } };
    }

    // Lays the bottom rows of the grid (null: empty cell) and the queue's first item through their level data.
    static void SetBoard(int[][] cells, int color, int symbol)
    {
        Dictionary<string, object>[] items = cells.Select(c => c == null ? new Dictionary<string, object>()
            : new Dictionary<string, object> { { "SimpleItem", Item(c[0], c[1]) } }).ToArray();
        Level.Grid.SetData(new Dictionary<string, object> { { "Width", 7 }, { "Height", 8 }, { "Items", items } });
        Level.TurnQueue.SetData(new Dictionary<string, object> { { "Size", 3 }, { "Items", new[] { Item(color, symbol) } } });
        Engine.Frame();
    }

    static SimpleItem At(int column, int row)
    {
        return Level.Grid[column, row].GetCellItem<SimpleItem>();
    }

    [Fact]
    public void LoadsTheFirstLevelFromItsData()
    {
        TestGame.BootToLevel();

        Assert.Equal("Level001", GameObject.FindGameObjectWithTag("LevelData").name);
        Assert.Equal(7, Level.Grid.Width);
        Assert.Equal(17, Enumerable.Range(0, Level.Grid.Count).Count(i => At(i % 7, i / 7) != null));
        Assert.Equal(1, At(0, 2).ColorIndex);
        Assert.Equal(2, At(0, 2).SymbolIndex);
        Assert.Equal(3, Level.TurnQueue.Items.Count);
        Assert.Equal(1, ((SimpleItem)Level.TurnQueue.Items[0]).ColorIndex);
        Assert.Equal(15, Level.TurnsLeft);
        Assert.Equal(300, Level.StarLimitBronze);
        Assert.True(Level.TimeLimit < 0);
    }

    [Fact]
    public void TakesATurnLinkingBurningAndScoring()
    {
        TestGame.BootToLevel();
        BaseItem dropped = Level.TurnQueue.Items[0];
        int scoreEvents = 0;
        System.Action counter = () => scoreEvents++;
        EventManager.Connect(Events.StarbarScoreUpdated, counter);

        TestGame.Drop(0);
        EventManager.Disconnect(Events.StarbarScoreUpdated, counter);

        Assert.Equal(dropped, At(0, 3));
        Assert.Equal(90, Level.Score);
        Assert.Equal(1, scoreEvents);
        Assert.False(At(0, 3).HasColor);
        Assert.Equal(1, At(0, 3).SymbolIndex);
        Assert.False(At(0, 2).HasColor);
        Assert.False(At(0, 2).HasLinks());
        Assert.Equal(1, Level.TurnIndex);
        Assert.Equal(14, Level.TurnsLeft);
        Assert.Equal(3, Level.TurnQueue.Items.Count);
        Assert.Equal("PlayerMove", Level.CurrentStateName);
    }

    [Fact]
    public void FinishesWithTheBronzeScoreAndGoesBackToTheMap()
    {
        TestGame.BootToLevel();
        Level.AddBonusScore(1000);
        Level.TurnsLeft = 1;

        TestGame.Drop(3);

        Assert.Equal("LevelComplete", Level.CurrentStateName);
        Assert.Equal(2, Level.Stars);
        Assert.Equal(Level.Score, GameProgress.Instance.GetLevelScore("Level001"));
        Assert.Equal(2, GameProgress.Instance.GetLevelStars("Level001"));
        PopupLevelComplete popup = PopupManager.Instance.GetPopup<PopupLevelComplete>();
        TestGame.RunUntil(() => PopupManager.Instance.IsAnyPopupOpen());
        popup.OnContinue();
        TestGame.RunUntil(() => Engine.ActiveScene == GameManager.MAP_SCENE_NAME);
    }

    [Fact]
    public void FailsBelowBronzeThenRetriesInPlaceOrLeaves()
    {
        TestGame.BootToLevel();
        int resets = 0;
        System.Action counter = () => resets++;
        EventManager.Connect(Events.LevelReset, counter);
        SetBoard(new int[0][], 0, 0);
        Level.TurnsLeft = 1;
        TestGame.Drop(3);

        Assert.Equal("LevelFailed", Level.CurrentStateName);
        PopupLevelFailed popup = PopupManager.Instance.GetPopup<PopupLevelFailed>();
        TestGame.RunUntil(() => PopupManager.Instance.IsAnyPopupOpen());
        popup.OnRestart();
        TestGame.RunUntil(() => Level.CurrentStateName == "PlayerMove" && !PopupManager.Instance.IsAnyPopupOpen());
        EventManager.Disconnect(Events.LevelReset, counter);

        Assert.Equal(1, resets);
        Assert.Equal("Level001", PlayerPrefs.GetString(GameManager.KeyLastLevelFailed));
        Assert.Equal(GameManager.LEVEL_SCENE_NAME, Engine.ActiveScene);
        Assert.Equal(0, Level.Score);
        Assert.Equal(15, Level.TurnsLeft);
        Assert.Equal(1, At(0, 2).ColorIndex);

        SetBoard(new int[0][], 0, 0);
        Level.TurnsLeft = 1;
        TestGame.Drop(3);
        TestGame.RunUntil(() => PopupManager.Instance.IsAnyPopupOpen());
        popup.OnDone();
        TestGame.RunUntil(() => Engine.ActiveScene == GameManager.MAP_SCENE_NAME);
    }

    [Fact]
    public void PauseContinuesOrGivesUp()
    {
        TestGame.BootToLevel();
        PopupLevelPause popup = PopupManager.Instance.GetPopup<PopupLevelPause>();

        Input.PressKey(KeyCode.Escape);
        TestGame.RunUntil(() => Level.CurrentStateName == "Pause" && PopupManager.Instance.IsAnyPopupOpen());
        popup.OnContinue();
        TestGame.RunUntil(() => Level.CurrentStateName == "PlayerMove" && !PopupManager.Instance.IsAnyPopupOpen());

        Input.PressKey(KeyCode.Escape);
        TestGame.RunUntil(() => Level.CurrentStateName == "Pause" && PopupManager.Instance.IsAnyPopupOpen());
        popup.OnGiveUp();
        TestGame.RunUntil(() => Engine.ActiveScene == GameManager.MAP_SCENE_NAME);
        Assert.Equal("Level001", PlayerPrefs.GetString(GameManager.KeyLastLevelFailed));
    }

    [Fact]
    public void TimedLevelRunsOutOfTimeAndTakesTimeBonuses()
    {
        TestGame.BootToLevel(2);
        Assert.Equal(60f, Level.TimeLimit);
        Assert.True(TestGame.Find<TimePanel>().m_timer.activeSelf);
        Engine.Run(1f);
        Assert.InRange(Level.TimeLeft, 58.5f, 59.5f);

        int bonuses = 0;
        System.Action counter = () => bonuses++;
        EventManager.Connect(Events.TimeBonusCollected, counter);
        SimpleItem item = At(0, 0);
        item.ProcessEvent(Events.MoveUpItem);
        item.ProcessEvent(Events.ItemHitTheRoof);
        float left = Level.TimeLeft;
        TestGame.RunUntil(() => item == null);
        EventManager.Disconnect(Events.TimeBonusCollected, counter);
        Assert.Equal(1, bonuses);
        Assert.True(Level.TimeLeft > left);

        TestGame.RunUntil(() => Level.CurrentStateName == "LevelFailed", 70f);
        Assert.Equal(0f, Level.TimeLeft);
    }

    [Fact]
    public void HeroChallengeShowsItsTargetAndCompletes()
    {
        TestGame.BootToLevel(3);
        HeroChallenge hero = TestGame.Find<HeroChallenge>();
        Assert.Equal(3000, Level.StarLimitHero);
        Assert.True(TestGame.Find<ChallengeCounter>() != null);
        Assert.False(hero.IsCompleted);

        Level.AddBonusScore(3100);

        Assert.True(hero.IsCompleted);
    }

    [Fact]
    public void ColorLinkOnlyTakesTheColours()
    {
        TestGame.BootToLevel();
        SetBoard(new[] { new[] { 0, 0 } }, 0, 1);

        TestGame.Drop(1);

        Assert.Equal(90, Level.Score);
        Assert.True(!At(0, 0).HasColor && At(0, 0).SymbolIndex == 0);
        Assert.True(!At(1, 0).HasColor && At(1, 0).SymbolIndex == 1);
    }

    [Fact]
    public void SymbolLinkOnlyTakesTheSymbols()
    {
        TestGame.BootToLevel();
        SetBoard(new[] { new[] { 0, 2 } }, 1, 2);

        TestGame.Drop(1);

        Assert.Equal(90, Level.Score);
        Assert.True(!At(0, 0).HasSymbol && At(0, 0).ColorIndex == 0);
        Assert.True(!At(1, 0).HasSymbol && At(1, 0).ColorIndex == 1);
    }

    [Fact]
    public void BothLinksRemoveTheItemsAndTheOneAboveFalls()
    {
        TestGame.BootToLevel();
        int[][] cells = new int[8][];
        cells[0] = new[] { 0, 0 };
        cells[7] = new[] { 2, 2 };
        SetBoard(cells, 0, 0);

        TestGame.Drop(1);

        Assert.Equal(300, Level.Score);
        Assert.Null(At(1, 0));
        Assert.Equal(2, At(0, 0).ColorIndex);
        Assert.Null(At(0, 1));
    }

    [Fact]
    public void GroupOfThreeScores180()
    {
        TestGame.BootToLevel();
        SetBoard(new[] { new[] { 0, 0 }, null, new[] { 0, 1 } }, 0, 2);

        TestGame.Drop(1);

        Assert.Equal(180, Level.Score);
        Assert.All(new[] { At(0, 0), At(1, 0), At(2, 0) }, x => Assert.False(x.HasColor));
    }

    [Fact]
    public void GroupOfFiveScores450()
    {
        TestGame.BootToLevel();
        SetBoard(new[] { new[] { 0, 0 }, new[] { 0, 1 }, null, new[] { 0, 3 }, new[] { 0, 4 } }, 0, 2);

        TestGame.Drop(2);

        Assert.Equal(450, Level.Score);
        Assert.Equal(5, Enumerable.Range(0, 5).Count(c => At(c, 0) != null && !At(c, 0).HasColor));
    }

    [Fact]
    public void CascadeAfterAFallEarnsTheComboBonus()
    {
        TestGame.BootToLevel();
        int[][] cells = new int[15][];
        cells[0] = new[] { 0, 0 };
        cells[7] = new[] { 0, 0 };
        cells[14] = new[] { 1, 1 };
        cells[1] = new[] { 1, 2 };
        SetBoard(cells, 3, 3);

        TestGame.Drop(4);

        Assert.Equal(300 + 90 + 45, Level.Score);
        Assert.False(At(0, 0).HasColor);
        Assert.False(At(1, 0).HasColor);
    }

    [Fact]
    public void GroupFromEdgeToEdgeEarnsTheBonus()
    {
        TestGame.BootToLevel();
        SetBoard(Enumerable.Range(0, 6).Select(c => new[] { 0, c % 2 }).ToArray(), 0, 2);

        TestGame.Drop(6);

        Assert.Equal((49 + 7) * 15 + 300, Level.Score);
    }
}
