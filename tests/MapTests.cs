using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class MapTests
{
    static PopupManager Popups { get { return SingletonMonoBehaviour<PopupManager>.Instance; } }
    static MapManager Map { get { return SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance; } }
    static GameProgress Progress { get { return GameProgress.Instance; } }

    // Boots to the map (progress set first, as a saved game would have it) and closes what opens on arrival.
    static void ToMap(System.Action progress = null)
    {
        TestGame.Boot(false);
        Engine.Frame();
        progress?.Invoke();
        TestGame.RunUntil(() => TestGame.OnMap);
        Engine.Run(2f);
        CloseAll();
    }

    static void CloseAll()
    {
        TestGame.CloseOpenedPopups();
        Engine.Run(1f);
    }

    static List<string> Open()
    {
        return Object.FindObjectsOfType<PopupBase>().Where(p => p.IsOpened()).Select(p => p.GetType().Name).OrderBy(n => n).ToList();
    }

    static string State(int levelIndex)
    {
        return ((FSM)SceneBuilder.Get(Map.SelectableLevels[levelIndex], "m_fsm")).CurrentStateName;
    }

    // What the host's `tap` does: mouse down and up at the level's screen point, through the map camera.
    static void Tap(int levelIndex)
    {
        Collider collider = Map.SelectableLevels[levelIndex].GetComponent<Collider>();
        TestGame.Press(SingletonMonoBehaviour<MapScroller>.Instance.MapCamera, collider.bounds.center);
        Engine.Run(1.5f);
    }

    // The dummy social network with its six friends; the player is "1".
    static void ConnectDummyFriends()
    {
        SocialFriends social = SocialFriends.Instance;
        social.NextNetwork();
        social.IsDummyConnected = true;
        social.Connect();
    }

    static void AssertNoErrors()
    {
        Assert.Empty(Engine.Errors.Select(e => e.ToString()));
    }

    [Fact]
    public void MapShowsLevelsStarsHeroStarsAvatarsAndStarCount()
    {
        ToMap(() =>
        {
            Progress.SetLastLevelIndex(4);
            Progress.SetLevelStars("Level001", 3);
            Progress.SetLevelStars("Level002", 1);
            Progress.SetLevelScore("Level004", 3200, true);
            Progress.SetLevelStars("Level004", 3);
            ConnectDummyFriends();
        });

        string screen = HostScreen.Describe();
        Assert.Contains("map level 1: done, stars 3, ChallengeScore, LevelBase1", screen);
        Assert.Contains("map level 2: done, stars 1, ChallengeScore, LevelBase1", screen);
        Assert.Contains("map level 4: done, stars 3, hero stars 3, ChallengeHero, LevelBase1", screen);
        Assert.Contains("map level 5: active, stars 0, ChallengeScore, LevelBase1", screen);
        Assert.Contains("map level 6: locked, stars 0, ChallengeScore, LevelBase2", screen);
        Assert.Contains("map avatar: level 5; Alexandr Kerzhakov at level 15; Zinedine Zidane at level 15; Fernando Torres at level 12; Luis Suarez at level 6; Neymar at level 3", screen);
        Vector3[] atLast = Object.FindObjectsOfType<NewAvatarFriend>().Take(2).Select(a => a.transform.position).ToArray();
        Assert.Equal(Map.SelectableLevels[14].FriendAvatarTransforms.Take(2).Select(t => t.position), atLast);
        Assert.Equal("Stars=7", Popups.HudTop.GetComponentsInChildren<UnityEngine.UI.Text>().Where(t => t.name == "Stars").Select(t => "Stars=" + t.text).Single());
        AssertNoErrors();
    }

    [Fact]
    public void BrowsingMovesTheCameraAlongThePathChangingThemeMusicAndWorlds()
    {
        ToMap();
        MapScroller scroller = SingletonMonoBehaviour<MapScroller>.Instance;
        Transform camera = scroller.MapCamera.transform;
        VisualThemes themes = Map.VisualThemes;
        Assert.Equal("Theme1", ((VisualTheme)SceneBuilder.Get(themes, "m_current")).name);
        Assert.NotNull(GameObject.Find("MapWorld1"));
        Assert.Null(GameObject.Find("MapWorld2"));
        Animator scenery = GameObject.Find("Scenery").GetComponent<Animator>();
        Assert.True(scenery.enabled);
        Assert.Equal("Play", scenery.lastTrigger);
        Assert.Contains("PlaySound Play/Music/Map/World1", Fabric.EventManager.Instance.PostedEvents);

        int start = scroller.TargetPointIndex;
        Vector3 from = new Vector3(Screen.width / 2f, Screen.height * 0.3f, 0f);
        Input.SetMousePosition(from);
        Input.SetMouseButton(0, true);
        Engine.Frame();
        for (int i = 1; i <= 10; i++)
        {
            Input.SetMousePosition(from - new Vector3(0f, i * 20f, 0f));
            Engine.Frame();
        }
        Input.SetMouseButton(0, false);
        Engine.Run(1f);
        Assert.True(scroller.TargetPointIndex > start);

        Input.SetKey(KeyCode.A, true);
        Engine.Run(8f);
        Input.SetKey(KeyCode.A, false);
        Engine.Run(1f);
        Assert.True(camera.position.z > Map.SelectableLevels.Last().transform.position.z);
        Assert.Equal("Theme2", ((VisualTheme)SceneBuilder.Get(themes, "m_current")).name);
        Assert.Equal(new[] { "PlaySound Play/Music/Map/World2", "StopSound Play/Music/Map/World1" }, Fabric.EventManager.Instance.PostedEvents.Where(e => e.Contains("Music/Map/World")).TakeLast(2));
        Assert.NotNull(GameObject.Find("MapWorld2"));
        Assert.Null(GameObject.Find("MapWorld1"));

        Input.SetKey(KeyCode.Z, true);
        Engine.Run(8f);
        Input.SetKey(KeyCode.Z, false);
        Engine.Run(1f);
        Assert.Equal("Theme1", ((VisualTheme)SceneBuilder.Get(themes, "m_current")).name);
        Assert.NotNull(GameObject.Find("MapWorld1"));
        AssertNoErrors();
    }

    [Fact]
    public void TappingTheActiveLevelOpensItsPopupsAndPlayStartsIt()
    {
        ToMap();
        Tap(1);
        Assert.Empty(Open());
        Assert.Equal("LevelInactive", State(1));

        Tap(0);
        Assert.Equal(new[] { "PopupLeaderboard", "PopupLevelBrief", "PopupLevelInfo" }, Open());
        Assert.Equal("Score 300 points!", ((UnityEngine.UI.Text)SceneBuilder.Get(Popups.GetPopup<PopupLevelBrief>(), "m_challengeText")).text);
        Assert.Equal("None of your friends has played this level yet.", ((UnityEngine.UI.Text)SceneBuilder.Get(Popups.GetPopup<PopupLeaderboard>(), "m_emptyText")).text);

        Popups.GetPopup<PopupLevelInfo>().OnPlay();
        TestGame.RunUntil(() => Engine.ActiveScene == GameManager.LEVEL_SCENE_NAME && !Popups.IsCurtainOverlayActive());
        Engine.Run(1f);
        Assert.Equal("Level001", GameManager.Instance.CurrentLevelDataName);
        Assert.Empty(Open());
        AssertNoErrors();
    }

    [Fact]
    public void LeaderboardListsTheFriendsScoresOfTheLevelOnceFetched()
    {
        ToMap(ConnectDummyFriends);
        Tap(0);
        Assert.Equal(new[] { "1. Alexandr Kerzhakov 600", "2. Zinedine Zidane 500", "3. Fernando Torres 400", "4. Luis Suarez 300", "5. Neymar 200", "6. Me 100" },
            Popups.GetPopup<PopupLeaderboard>().GetComponentsInChildren<UnityEngine.UI.Text>().Where(t => t.name.StartsWith("m_rowPrefab(Clone)")).Select(t => t.text));
        Assert.Equal("", ((UnityEngine.UI.Text)SceneBuilder.Get(Popups.GetPopup<PopupLeaderboard>(), "m_emptyText")).text);
    }

    [Fact]
    public void TimedLevelShowsTheCharacterChallengeInsteadOfTheLeaderboard()
    {
        ToMap(() => Progress.SetLastLevelIndex(2));
        Tap(2);
        Assert.Empty(Open());
        Tap(2);
        Assert.Equal(new[] { "PopupCharacterChallenge", "PopupLevelBrief", "PopupLevelInfo" }, Open());
        Assert.Equal("Score 400 points in 60 seconds!", ((UnityEngine.UI.Text)SceneBuilder.Get(Popups.GetPopup<PopupCharacterChallenge>(), "m_text")).text);

        Popups.GetPopup<PopupLevelInfo>().OnClose();
        Engine.Run(1f);
        Assert.Empty(Open());
    }

    [Fact]
    public void WithoutLivesTheLevelOffersHeartsThenNotifications()
    {
        ToMap();
        Inventory.Instance.SpendLives(Inventory.Instance.LivesCount);
        Tap(0);
        Assert.Equal(new[] { "PopupOutOfHearts" }, Open());

        Popups.GetPopup<PopupOutOfHearts>().OnClose();
        Engine.Run(1.5f);
        Assert.Equal(new[] { "PopupNotifications" }, Open());
        Popups.GetPopup<PopupNotifications>().OnYes();
        Engine.Run(1f);
        Assert.False(Progress.HasToShowNotificationDialog());
        Assert.Empty(Open());
    }

    [Fact]
    public void BackOnTheMapStarsLightUpTheNextLevelUnlocksAndItsPopupsOpen()
    {
        ToMap();
        int starEvents = 0;
        System.Action onStar = () => starEvents++;
        EventManager.Connect(Events.StarTrackStarAdded, onStar);
        try
        {
            Tap(0);
            Popups.GetPopup<PopupLevelInfo>().OnPlay();
            TestGame.RunUntil(() => Engine.ActiveScene == GameManager.LEVEL_SCENE_NAME && !Popups.IsCurtainOverlayActive());
            GameManager.Instance.HandleLevelComplete(900, 2);
            GameManager.Instance.GoToMap();
            TestGame.RunUntil(() => Engine.ActiveScene == GameManager.MAP_SCENE_NAME && !Popups.IsCurtainOverlayActive());
            Engine.Frame();
            Assert.Equal("LevelInactive", State(1));

            TestGame.RunUntil(() => Open().Contains("PopupLevelInfo"), 15f);
            Assert.Equal(2, starEvents);
            Assert.Equal("LevelActive", State(1));
            Assert.Contains("map level 1: done, stars 2", HostScreen.Describe());
            Assert.Contains("map avatar: level 2", HostScreen.Describe());
            Assert.Equal(new[] { "PopupLeaderboard", "PopupLevelBrief", "PopupLevelInfo" }, Open());
            Assert.Empty(GameManager.Instance.MapEvents);
            AssertNoErrors();
        }
        finally
        {
            EventManager.Disconnect(Events.StarTrackStarAdded, onStar);
        }
    }

    [Fact]
    public void EscapeOnTheMapAsksBeforeLeaving()
    {
        ToMap();
        Input.PressKey(KeyCode.Escape);
        Engine.Run(1f);
        Assert.Equal(new[] { "PopupAreYouSure" }, Open());
        Popups.GetPopup<PopupAreYouSure>().OnNo();
        Engine.Run(1f);
        Assert.Empty(Open());
    }
}
