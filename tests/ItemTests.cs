using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The level items, challenges and refill, played through LevelManager on their levels (Level006 ... Level011).
public class ItemTests
{
    static LevelManager Level { get { return LevelManager.Instance; } }

    static Dictionary<string, object> D(params object[] pairs)
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        for (int i = 0; i < pairs.Length; i += 2)
        {
            d[(string)pairs[i]] = pairs[i + 1];
        }
        return d;
    }

    static Dictionary<string, object> Simple(int color, int symbol)
    {
        return D("ColorIndex", color, "SymbolIndex", symbol);
    }

    // The grid's cells by index (row * 7 + column) as level data, and the queue's first item.
    static void SetBoard(int[] queued, params (int index, Dictionary<string, object> items)[] cells)
    {
        Dictionary<string, object>[] items = Enumerable.Range(0, 56).Select(i => new Dictionary<string, object>()).ToArray();
        foreach ((int index, Dictionary<string, object> cell) in cells)
        {
            items[index] = cell;
        }
        Level.Grid.SetData(D("Width", 7, "Height", 8, "Items", items));
        Level.TurnQueue.SetData(D("Size", 3, "Items", new[] { Simple(queued[0], queued[1]) }));
        Engine.Frame();
    }

    static T At<T>(int column, int row) where T : Component
    {
        return Level.Grid[column, row].GetCellItem<T>();
    }

    static string Timer(BombItem bomb)
    {
        return bomb.GetComponentInChildren<SpriteFontText>().Text;
    }

    static int Count(Events id, System.Action play)
    {
        int count = 0;
        System.Action counter = () => count++;
        EventManager.Connect(id, counter);
        play();
        EventManager.Disconnect(id, counter);
        return count;
    }

    [Fact]
    public void BombTicksEachTurnAndItsExplosionFailsTheLevel()
    {
        TestGame.BootToLevel(5);
        Assert.Equal("4", Timer(At<BombItem>(3, 0)));
        Assert.Equal("6", Timer(At<BombItem>(6, 0)));
        SetBoard(new[] { 0, 0 }, (3, D("BombItem", D("ColorIndex", 5, "MaxTime", 2))));
        BombItem bomb = At<BombItem>(3, 0);

        TestGame.Drop(0);
        Assert.Equal("1", Timer(bomb));
        Level.TurnQueue.SetData(D("Size", 3, "Items", new[] { Simple(1, 1) }));
        TestGame.Drop(6);

        Assert.Equal("0", Timer(bomb));
        TestGame.RunUntil(() => Level.CurrentStateName == "LevelFailed", 10f);
        Assert.True(bomb == null);
    }

    [Fact]
    public void LinksBesideTheBombResetItUnlessScissorsCutThem()
    {
        TestGame.BootToLevel(5);
        var bomb = (3, D("BombItem", D("ColorIndex", 5, "MaxTime", 3)));
        var around = new[] { (2, D("SimpleItem", Simple(1, 0))), (4, D("SimpleItem", Simple(2, 0))), (9, D("SimpleItem", Simple(0, 1))), (11, D("SimpleItem", Simple(0, 2))) };
        SetBoard(new[] { 0, 3 }, around.Concat(new[] { bomb }).ToArray());
        LinkableItem left = At<LinkableItem>(2, 1);

        TestGame.Drop(3);

        Assert.Equal("3", Timer(At<BombItem>(3, 0)));
        Assert.False(left.GetComponent<ItemStateParams>().IsScissorAnimated);

        around[0].Item2["ScissorItem"] = new Dictionary<string, object>();
        bomb.Item2["ScissorItem"] = new Dictionary<string, object>();
        SetBoard(new[] { 0, 3 }, around.Concat(new[] { bomb }).ToArray());
        left = At<LinkableItem>(2, 1);
        LinkableItem right = At<LinkableItem>(4, 1);

        TestGame.Drop(3);

        Assert.Equal("2", Timer(At<BombItem>(3, 0)));
        Assert.True(left.GetComponent<ItemStateParams>().IsScissorAnimated);
        Assert.True(right.GetComponent<ItemStateParams>().IsScissorAnimated);
    }

    [Fact]
    public void ItemsOfTheirColourBreakMirrorsAndTheLastOneCompletesTheLevel()
    {
        TestGame.BootToLevel(6);
        MirrorChallenge challenge = Level.GetComponent<MirrorChallenge>();
        int broken = GameProgress.Instance.GetAllBrokenMirrorsCount();
        Assert.True(Level.ClearAllMirrors);
        Assert.Equal(3, challenge.Left);
        MirrorItem flip = At<MirrorItem>(5, 1);
        Assert.True(flip.IsFlipped);

        int collected = Count(Events.MirrorCollected, () => TestGame.Drop(1));
        Assert.Equal(1, collected);
        Assert.Null(At<MirrorItem>(1, 1));
        Assert.Equal(2, challenge.Left);
        Assert.Equal(300 + 90, Level.Score);
        Assert.False(flip.IsFlipped);

        TestGame.Drop(3);
        Assert.Null(At<MirrorItem>(3, 1));
        Assert.True(flip.IsFlipped);
        Assert.Equal("PlayerMove", Level.CurrentStateName);

        TestGame.Drop(5);

        Assert.True(flip == null);
        Assert.True(challenge.IsCompleted);
        Assert.Equal(broken + 3, GameProgress.Instance.GetAllBrokenMirrorsCount());
        Assert.Equal(1080, Level.Score);
        Assert.Equal("LevelComplete", Level.CurrentStateName);
    }

    [Fact]
    public void MirrorsLeftWhenTheTurnsRunOutFailTheLevel()
    {
        TestGame.BootToLevel(6);
        Level.AddBonusScore(2000);
        Level.TurnsLeft = 1;

        TestGame.Drop(0);

        Assert.Equal(3, Level.GetComponent<MirrorChallenge>().Left);
        Assert.Equal("LevelFailed", Level.CurrentStateName);
    }

    [Fact]
    public void LinksOnTreasureBoxesOpenThemAndTheLastOneCompletesTheLevel()
    {
        TestGame.BootToLevel(7);
        TreasureboxChallenge challenge = Level.GetComponent<TreasureboxChallenge>();
        int opened = GameProgress.Instance.GetAllCollectedTreasureboxesCount();
        TreasureboxItem box = At<TreasureboxItem>(0, 0);
        Assert.Equal(2, challenge.Left);

        TestGame.Drop(0);
        Assert.True(box.IsCollected);
        Assert.Null(At<TreasureboxItem>(0, 0));
        Assert.Equal(1, challenge.Left);
        Assert.Equal(opened + 1, GameProgress.Instance.GetAllCollectedTreasureboxesCount());
        Assert.Equal(300 + 90, Level.Score);

        TestGame.Drop(2);

        Assert.Equal(opened + 2, GameProgress.Instance.GetAllCollectedTreasureboxesCount());
        Assert.Equal("LevelComplete", Level.CurrentStateName);
    }

    [Fact]
    public void LinksBesideBroochesAndAcrossDiamondsCollectThem()
    {
        TestGame.BootToLevel(8);
        BroochChallenge challenge = Level.GetComponent<BroochChallenge>();
        int diamonds = GameProgress.Instance.GetAllCollectedDiamondsCount();
        Assert.Equal(2, challenge.Left);

        Assert.Equal(1, Count(Events.BroochCollected, () => TestGame.Drop(1)));
        Assert.Equal(1, challenge.Left);
        Assert.Equal(300 + 300, Level.Score);

        List<DiamondType> types = new List<DiamondType>();
        System.Action<TestCollectDiamondEvent> onDiamond = e => types.Add(e.type);
        EventManager.Connect(onDiamond);
        TestGame.Drop(3);
        Engine.Run(1f);
        EventManager.Disconnect(onDiamond);
        Assert.Contains(DiamondType.White, types);
        Assert.Equal(diamonds + types.Count, GameProgress.Instance.GetAllCollectedDiamondsCount());
        Assert.True(Level.Score >= 600 + 90 + 500);

        TestGame.Drop(6);

        Assert.Equal(0, challenge.Left);
        Assert.Equal("LevelComplete", Level.CurrentStateName);
    }

    [Fact]
    public void FullHandMovePlacesADiamondBetweenCells()
    {
        TestGame.BootToLevel(0);
        SetBoard(new[] { 0, 0 }, (0, D("SimpleItem", Simple(0, 0))));
        Assert.Equal(15 * 17, Level.SmallGrid.Count);

        Assert.Equal(1, Count(Events.FullHandMove, () => TestGame.Drop(1)));

        TestGame.RunUntil(() => Level.SmallGrid.GetComponentInChildren<DiamondItem>() != null, 5f);
        DiamondItem diamond = Level.SmallGrid.GetComponentInChildren<DiamondItem>();
        Assert.Equal(DiamondType.White, diamond.m_type);
        Assert.False(diamond.Cell.Column % 2 == 1 && diamond.Cell.Row % 2 == 1);
    }

    [Fact]
    public void HolesAndPipesShapeTheBoardAndTheGhostHatcheryDropsItsRow()
    {
        TestGame.BootToLevel(9);
        Engine.Frame();
        GridCell hole = Level.Grid[0, 0];
        Assert.False(hole.GetComponent<SpriteRenderer>().enabled);
        Assert.True(Level.Grid[0, 1].GetComponent<SpriteRenderer>().enabled);
        GhostItem[] ghosts = Level.GetComponentsInChildren<GhostItem>().Where(g => g.name.StartsWith("GhostItem")).ToArray();
        Assert.Equal(6, ghosts.Length);

        BaseItem first = Level.TurnQueue.Items[0];
        TestGame.Release(6);
        Engine.Run(1f);
        Assert.Equal(first, Level.TurnQueue.Items[0]);
        Assert.Equal(0, Level.TurnIndex);

        TestGame.Drop(0);

        Assert.Equal(first, At<SimpleItem>(0, 3));
        int[][] expected = { new[] { 0, 4, 0, 1 }, new[] { 1, 1, 3, 0 }, new[] { 2, 1, 0, 1 }, new[] { 3, 2, 2, 0 }, new[] { 4, 1, 1, 3 }, new[] { 5, 1, 2, 1 } };
        foreach (int[] e in expected)
        {
            SimpleItem item = At<SimpleItem>(e[0], e[1]);
            Assert.True(item != null && item.ColorIndex == e[2] && item.SymbolIndex == e[3], "column " + e[0]);
        }
        Assert.Null(At<SimpleItem>(3, 1));
        Assert.Equal(6, Level.GetComponentsInChildren<GhostItem>().Count(g => g.name.StartsWith("GhostItem")));
    }

    [Fact]
    public void HatcheryRowPushesTheColumnsUpAndTheTopItemHitsTheRoof()
    {
        TestGame.BootToLevel(10);
        SetBoard(new[] { 1, 1 }, Enumerable.Range(0, 8).Select(r => (r * 7, D("SimpleItem", Simple(r % 4, r % 4)))).ToArray());
        Hatchery hatchery = Level.GetComponentInChildren<Hatchery>();
        Dictionary<string, object>[] row = Enumerable.Range(0, 7).Select(c => c == 0 ? D("SimpleItem", Simple(3, 2)) : D()).ToArray();
        hatchery.SetData(D("Height", 1, "RepeatRates", new List<int> { 1 }, "Items", row));
        hatchery.Reset();
        SimpleItem top = At<SimpleItem>(0, 7);
        SimpleItem below = At<SimpleItem>(0, 6);
        List<int> hits = new List<int>();
        System.Action<LevelHitTheRoofEvent> onHit = e => hits.Add(e.count);
        EventManager.Connect(onHit);

        int bonuses = Count(Events.TimeBonusCollected, () => TestGame.Drop(5));
        EventManager.Disconnect(onHit);

        Assert.Equal(new[] { 1 }, hits);
        Assert.Equal(1, bonuses);
        Assert.True(top == null);
        Assert.Equal(below, At<SimpleItem>(0, 7));
        Assert.True(At<SimpleItem>(0, 0).ColorIndex == 3 && At<SimpleItem>(0, 0).SymbolIndex == 2);
        Assert.Null(At<SimpleItem>(1, 0));
    }
}
