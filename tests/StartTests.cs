using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class StartTests
{
    static PopupManager Popups { get { return SingletonMonoBehaviour<PopupManager>.Instance; } }

    static bool CurtainHidden { get { return !Popups.IsCurtainOverlayActive(); } }

    // Only bodies that later issues write may still throw.
    static void AssertNoErrors()
    {
        Assert.All(Engine.Errors, e => Assert.IsType<System.NotImplementedException>(e));
    }

    [Fact]
    public void FirstStartPlaysLevelOneInGameLevel()
    {
        bool loaded = false;
        System.Action onLoaded = () => loaded = true;
        EventManager.Connect(Events.GameManagerSceneLoaded, onLoaded);
        try
        {
            TestGame.Boot(true);
            Engine.Frame();
            Assert.True(Popups.IsCurtainOverlayActive());

            TestGame.RunUntil(() => loaded);
            Assert.Equal(GameManager.LEVEL_SCENE_NAME, Engine.ActiveScene);
            GameObject levelData = GameObject.FindGameObjectWithTag("LevelData");
            Assert.NotNull(levelData);
            Assert.Equal(SingletonMonoBehaviour<GameManager>.Instance.MainLevelsBranch.Levels[0].Name, levelData.name);
            Assert.Equal(0, PlayerPrefs.GetInt("FirstTimeStart", 1));
            TestGame.RunUntil(() => CurtainHidden, 2f);
            AssertNoErrors();
        }
        finally
        {
            EventManager.Disconnect(Events.GameManagerSceneLoaded, onLoaded);
        }
    }

    [Fact]
    public void LaterStartShowsTheLoadingScreenForTheMinimumTimeThenTheMap()
    {
        TestGame.Boot(false);
        Engine.Frame();
        OverlayBase curtain = Popups.CurtainOverlay;
        LoadingScreen loadingScreen = curtain.GetComponent<LoadingScreen>();
        Assert.True(curtain.gameObject.activeInHierarchy);
        float start = Time.time;

        TestGame.RunUntil(() => Engine.ActiveScene == GameManager.MAP_SCENE_NAME);
        Assert.Equal(1f, loadingScreen.GetComponentInChildren<CanvasGroup>().alpha);
        Transform content = loadingScreen.transform.GetChild(0);
        Assert.Single(content.Cast<Transform>().Where(t => t.gameObject.activeSelf));

        TestGame.RunUntil(() => CurtainHidden);
        Assert.True(Time.time - start >= 3f);
        Assert.Equal(0f, loadingScreen.GetComponentInChildren<CanvasGroup>(true).alpha);
        Assert.Equal(SingletonMonoBehaviour<GameManager>.Instance.MainLevelsBranch.LevelsCount, Object.FindObjectsOfType<SelectableLevel>().Length);
        AssertNoErrors();
    }

    [Fact]
    public void PopupSlidesOpenAndTheBackKeyClosesIt()
    {
        TestGame.ToMap();
        PopupCredits popup = Popups.GetPopup<PopupCredits>();
        FSM fsm = (FSM)SceneBuilder.Get(popup, "m_fsm");

        popup.Open();
        Assert.Equal("Opening", fsm.CurrentStateName);
        Assert.True(Popups.GrayOverlay.gameObject.activeSelf);
        Assert.NotEqual(popup.OriginalPosition, popup.transform.localPosition);
        TestGame.RunUntil(() => fsm.CurrentStateName == "Opened", 1f);
        Assert.Equal(popup.OriginalPosition, popup.transform.localPosition);
        Assert.True(Popups.IsAnyPopupOpen());

        Input.PressKey(KeyCode.Escape);
        TestGame.RunUntil(() => fsm.CurrentStateName != "Opened", 0.1f);
        Assert.Equal("Closing", fsm.CurrentStateName);
        TestGame.RunUntil(() => !popup.gameObject.activeSelf, 1f);
        Assert.Equal("Closed", fsm.CurrentStateName);
        Assert.False(Popups.IsAnyPopupOpen());
        Assert.False(Popups.GetPopup<PopupAreYouSure>().IsOpened());
        TestGame.RunUntil(() => !Popups.GrayOverlay.gameObject.activeSelf, 1f);
    }

    [Fact]
    public void CloseWhileOpeningWaitsForTheTweenAndRunsTheExitActionOnce()
    {
        TestGame.ToMap();
        PopupGenericError popup = Popups.GetPopup<PopupGenericError>();
        FSM fsm = (FSM)SceneBuilder.Get(popup, "m_fsm");
        OverlayBase dynamicOverlay = (OverlayBase)SceneBuilder.Get(Popups, "m_dynamicOverlay");
        int exits = 0;

        popup.UpdateModel(PopupGenericError.Mode.OtherError, "", () => exits++);
        popup.Open();
        popup.Close();
        Assert.Equal("Opening", fsm.CurrentStateName);
        Assert.True(dynamicOverlay.gameObject.activeSelf);
        Assert.False(Popups.GrayOverlay.gameObject.activeSelf);
        Assert.Equal(popup.transform.GetSiblingIndex() - 1, dynamicOverlay.transform.GetSiblingIndex());

        TestGame.RunUntil(() => fsm.CurrentStateName == "Closed", 2f);
        Assert.Equal(1, exits);
        popup.Close();
        TestGame.RunUntil(() => !dynamicOverlay.gameObject.activeSelf, 1f);
        Assert.Equal(1, exits);
        AssertNoErrors();
    }

    [Fact]
    public void InALevelTheHudCountersSlideInOnlyWithCounterPopups()
    {
        TestGame.Boot(true);
        TestGame.RunUntil(() => Engine.ActiveScene == GameManager.LEVEL_SCENE_NAME && CurtainHidden);
        RectTransform coins = (RectTransform)SceneBuilder.Get(Popups.HudTop, "m_coinsCounter");
        Vector2 closed = coins.anchoredPosition;
        Assert.False(coins.gameObject.activeSelf);

        Popups.GetPopup<PopupCredits>().Open();
        Engine.Run(0.5f);
        Assert.False(coins.gameObject.activeSelf);

        PopupOutOfTurns outOfTurns = Popups.GetPopup<PopupOutOfTurns>();
        outOfTurns.Open();
        Engine.Run(0.5f);
        Assert.True(coins.gameObject.activeSelf);
        Assert.Equal(closed.y - coins.sizeDelta.y, coins.anchoredPosition.y, 3);

        outOfTurns.Close();
        TestGame.RunUntil(() => !coins.gameObject.activeSelf, 1f);
        Assert.Equal(closed, coins.anchoredPosition);
    }
}
