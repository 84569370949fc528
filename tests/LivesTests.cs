using JsonFx.Json;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class LivesTests
{
    [Fact]
    public void ALostLifeComesBackAfterTheRefillTimeButNeverAboveTheMax()
    {
        ProgressTests.StartRun(TestGame.NewPrefsFile(), 60);
        int lastCount = -1;
        System.Action<LivesUpdatedEvent> onLives = e => lastCount = e.m_count;
        EventManager.Connect(onLives);
        Inventory.Instance.SpendLives(2);
        Assert.Equal(1, Inventory.Instance.LivesCount);
        Engine.Run(59f);
        Assert.Equal(1, Inventory.Instance.LivesCount);
        Engine.Run(2f);
        Assert.Equal(2, Inventory.Instance.LivesCount);
        Engine.Run(300f);
        EventManager.Disconnect(onLives);
        Assert.Equal(3, Inventory.Instance.LivesCount);
        Assert.Equal(3, lastCount);
        Assert.Equal(-1f, Inventory.Instance.GetSecondsToNextLife());
    }

    [Fact]
    public void AnExtraLifeRaisesTheMaxAndIsGivenAtOnce()
    {
        ProgressTests.StartRun(TestGame.NewPrefsFile(), 60);
        GameProgress.Instance.AddExtraLivesCount(1);
        Assert.Equal(4, GameConfig.Instance.MaxLivesCount);
        Assert.Equal(4, Inventory.Instance.LivesCount);
        Inventory.Instance.SpendLives(2);
        Engine.Run(200f);
        Assert.Equal(4, Inventory.Instance.LivesCount);
    }

    [Fact]
    public void LivesComeBackWhileTheGameIsClosed()
    {
        string prefs = TestGame.NewPrefsFile();
        ProgressTests.StartRun(prefs, 60);
        Inventory.Instance.SpendLives(3);
        var saved = JsonReader.Deserialize<Inventory.Data>(PlayerPrefs.GetString(Inventory.KeyInventory));
        saved.savedTicks -= System.TimeSpan.FromSeconds(130).Ticks;
        PlayerPrefs.SetString(Inventory.KeyInventory, JsonWriter.Serialize(saved));

        ProgressTests.StartRun(prefs, 60);
        Assert.Equal(2, Inventory.Instance.LivesCount);
    }
}
