using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class ProgressTests
{
    // One run of the game's saved state: the boot scene's GameConfig, GameProgress and Inventory on the given PlayerPrefs.
    public static void StartRun(string prefsFile, int refillSeconds = 600)
    {
        Engine.Reset();
        PlayerPrefs.Path = prefsFile;
        Engine.Build(() =>
        {
            SceneBuilder.Set(SceneBuilder.Add<GameConfig>("GameConfig", null), "m_data",
                new GameConfig.ConfigData { levelOrder = new GameConfig.LevelInfo[0], timeToRefillLifeSec = refillSeconds });
            SceneBuilder.Add<GameProgress>("GameProgress", null);
            SceneBuilder.Add<Inventory>("Inventory", null);
        });
    }

    [Fact]
    public void ProgressWrittenInOneRunIsReadInTheNext()
    {
        string prefs = TestGame.NewPrefsFile();
        StartRun(prefs);
        GameProgress.Instance.SetLastLevelIndex(4);
        GameProgress.Instance.SetLevelScore("Level_02", 1500, false);
        GameProgress.Instance.SetLevelStars("Level_02", 2);
        GameProgress.Instance.SetLevelStars("Level_03", 3);

        StartRun(prefs);
        Assert.NotNull(GameProgress.Instance);
        Assert.Equal(4, GameProgress.Instance.LastLevelIndex);
        Assert.Equal(1500, GameProgress.Instance.GetLevelScore("Level_02"));
        Assert.Equal(5, GameProgress.Instance.CountAllStars());
        Assert.Equal(2, GameProgress.Instance.GetSessionsCount());
    }

    [Fact]
    public void ALevelKeepsItsBestScoreAndStarsUnlessForced()
    {
        StartRun(TestGame.NewPrefsFile());
        GameProgress progress = GameProgress.Instance;
        progress.SetLevelScore("Level_01", 900, false);
        progress.SetLevelStars("Level_01", 3);
        progress.SetLevelScore("Level_01", 400, false);
        progress.SetLevelStars("Level_01", 1);
        Assert.Equal(900, progress.GetLevelScore("Level_01"));
        Assert.Equal(3, progress.GetLevelStars("Level_01"));
        progress.SetLevelScore("Level_01", 400, true);
        Assert.Equal(400, progress.GetLevelScore("Level_01"));
    }

    [Fact]
    public void ServerProgressKeepsTheBestOfBothAndSendsGameProgressUpdated()
    {
        StartRun(TestGame.NewPrefsFile());
        int updates = 0;
        System.Action onUpdate = () => updates++;
        EventManager.Connect(Events.GameProgressUpdated, onUpdate);
        GameProgress.Instance.SetLevelStars("Level_01", 3);
        GameProgress.Instance.AddExtraLivesCount(1);
        GameProgress.Instance.UpdateFromServer(7, new Dictionary<string, srv.LevelProgress>
        {
            { "Level_01", new srv.LevelProgress { score = 100, stars = 1 } },
            { "Level_02", new srv.LevelProgress { score = 800, stars = 2 } },
        }, 0);
        EventManager.Disconnect(Events.GameProgressUpdated, onUpdate);
        Assert.Equal(1, updates);
        Assert.Equal(7, GameProgress.Instance.LastLevelIndex);
        Assert.Equal(5, GameProgress.Instance.CountAllStars());
        Assert.Equal(1, GameProgress.Instance.GetExtraLivesCount());
    }

    [Fact]
    public void LocalizerResolvesATidFromDataStringsAndSendsLocalizationReloaded()
    {
        Engine.Reset();
        PlayerPrefs.Path = TestGame.NewPrefsFile();
        string language = null;
        System.Action<LocalizationReloaded> onReloaded = e => language = e.currentLanguage;
        EventManager.Connect(onReloaded);
        Engine.Build(() => SceneBuilder.Add<Localizer>("Localizer", null));
        EventManager.Disconnect(onReloaded);
        Assert.Equal("en", language);
        Assert.Equal("Score {0} points!", Localizer.Instance.Resolve("TID_DESCR_CHALLENGE_SCORE").translation);
        Assert.Equal("TID_NOT_THERE", Localizer.Instance.Resolve("TID_NOT_THERE").translation);
    }
}
