/*
 * Samples the map path from a Catmull-Rom spline and collects one SelectableLevel per child of the
 * spline's items root. Half a second after each map scene load, it plays out the map events queued
 * in GameManager. With no queued events, it opens at most one promotional or social popup. With
 * events on branch 0, it blocks input and then runs the fail popups, the star animations for a
 * completed level, activation of the next level and a single follow-up popup. Update opens
 * PopupAreYouSure when Escape is released.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Manages loading a map instance for a certain episode
/// </summary>
public class MapManager : SingletonMonoBehaviour<MapManager, SingletonPolicyBase>
{
	[SerializeField]
    private MapSpline m_mapSpline = null;

    public VisualThemes VisualThemes;
    public VisualThemesMap VisualThemesMap;

    /// <summary>
    /// Sampled path points. Path hands out this same array, so all callers share it.
    /// </summary>
    private Vector3[] m_spline;
    private float m_pathLength;

    private List<SelectableLevel> m_levels = new List<SelectableLevel>();

    private static Transform m_lastCameraTransform = null;

    private bool m_isInputAllowed = true;

    public Vector3[] Path { get { return m_spline; } }

    public List<SelectableLevel> SelectableLevels { get { return m_levels; } }

    /// <summary>
    /// The overlay call runs on every assignment, even when the value has not changed.
    /// </summary>
    public bool IsInputAllowed
    {
        get 
        {
            return m_isInputAllowed;
        }
        set
        {
            m_isInputAllowed = value;

            if (m_isInputAllowed)
            {
                SingletonMonoBehaviour<PopupManager>.Instance.HideInvisibleOverlay();
            }
            else
            {
                SingletonMonoBehaviour<PopupManager>.Instance.ShowInvisibleOverlay();
            }
        }
    }


    protected override void Awake()
    {
        base.Awake();

        // Passes twenty times the configured slice count to the interpolator; for example, 10
        // slices pass 200.
        m_spline = Interpolate.NewCatmullRom(m_mapSpline.Nodes, m_mapSpline.SplineSlices * 20, false).ToArray();

		// Levels are indexed in child order, and map events use their level index directly as an
		// index into this list. A child without a SelectableLevel adds a null entry.
		foreach(Transform child in m_mapSpline.ItemsRoot)
		{
			m_levels.Add(child.GetComponent<SelectableLevel>());
		}

        EventManager.Connect(Events.GameManagerSceneLoaded, OnGameManagerSceneLoaded);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventManager.Disconnect(Events.GameManagerSceneLoaded, OnGameManagerSceneLoaded);
    }
    private void OnGameManagerSceneLoaded()
    {
        if (Application.loadedLevelName.Equals(GameManager.MAP_SCENE_NAME))
        {
            // Starts HandleEvents after a half-second LeanTween delay. Scenes other than the map
            // are ignored.
            LeanTween.delayedCall(0.5f, () => { StartCoroutine(HandleEvents()); });
        }
    }

    private IEnumerator HandleEvents()
    {
        MapEventLevelCompleted levelCompletedEvent = null;
        MapEventLevelActivated levelActivatedEvent = null;
        MapEventLevelFailed levelFailedEvent = null;

        // With no queued events, only the first true condition in this chain opens a popup. The
        // star counter update event is sent whether or not a popup opened.
        if (SingletonMonoBehaviour<GameManager>.Instance.MapEvents.Count == 0)
        {

            if (SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupMainMenuPromo>().ShowAd())
            {
                // nothing to do
            }
            else if (SingletonMonoBehaviour<GameProgress>.Instance.HasToShowPromoPackPopupAfter(SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelIndex, GameProgress.PromoPrecondition.Map))
            {
                SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupPromoPack>().Open();
            }
            else if (SingletonMonoBehaviour<GameProgress>.Instance.HasToShowSendLivesDialog())
            {
                SingletonMonoBehaviour<GameProgress>.Instance.RegisterSendLivesDialogOpened();
                SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupMessages>().UpdateModel(PopupMessages.MessagesMode.SendHearts, "map");
                SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupMessages>().Open();
            }
            else if (SingletonMonoBehaviour<GameProgress>.Instance.HasToShowTreasureHuntPopup())
            {
                int indexOfActiveLevel = SingletonMonoBehaviour<GameManager>.Instance.GetLevelIndexOfActiveTreasureHuntLevel();
                SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupTreasureHunt>().UpdateModel(indexOfActiveLevel);
                SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupTreasureHunt>().Open();
            }

            EventManager.SendSimpleEvent(Events.StarTrackUpdateStarCounter);
        }
        else if(SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelsBranchIndex == 0)
        {
            // Input stays blocked until the whole sequence below has finished.
            IsInputAllowed = false;

            // If several events of one kind are queued, only the last one of each kind is kept.
            foreach(MapEvent mapEvent in SingletonMonoBehaviour<GameManager>.Instance.MapEvents)
            {
                if (mapEvent is MapEventLevelActivated)
                {
                    levelActivatedEvent = (MapEventLevelActivated)mapEvent;
                }

                if (mapEvent is MapEventLevelCompleted)
                {
                    levelCompletedEvent = (MapEventLevelCompleted)mapEvent;
                }

                if (mapEvent is MapEventLevelFailed)
                {
                    levelFailedEvent = (MapEventLevelFailed)mapEvent;
                }
            }

            if (levelFailedEvent != null)
            {
                // The promo check uses the index one below the failed level; failing index 5, for
                // example, asks about 4.
                if (SingletonMonoBehaviour<GameProgress>.Instance.HasToShowPromoPackPopupAfter(levelFailedEvent.m_levelIndex - 1, GameProgress.PromoPrecondition.LevelFail))
                {
                    SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupPromoPack>().Open();
                }
                else if (SingletonMonoBehaviour<GameProgress>.Instance.HasToShowTreasureHuntPopup())
                {
                    int indexOfActiveLevel = SingletonMonoBehaviour<GameManager>.Instance.GetLevelIndexOfActiveTreasureHuntLevel();
                    SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupTreasureHunt>().UpdateModel(indexOfActiveLevel);
                    SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupTreasureHunt>().Open();
                }
            }

            if (levelCompletedEvent != null)
            {
                yield return new WaitForSeconds(0.5f);

                // Stars held before this level are the total minus this level's current stars. For
                // example, 30 total and 3 current give 27.
                int totalStars = SingletonMonoBehaviour<GameProgress>.Instance.CountAllStars();
                int starsBefore = totalStars - levelCompletedEvent.CurrentStars;

                // The star track opens when a social network is connected or when the gain from
                // starsBefore to totalStars passes a rank.
                if (SingletonMonoBehaviour<SocialFriends>.Instance.CurrentSocialNetworkStatus == SocialEnums.NetworkStatus.Connected || SingletonMonoBehaviour<StarTrackManager>.Instance.HasPassedRank(starsBefore, totalStars))
                {
                    yield return StartCoroutine(SingletonMonoBehaviour<StarTrackManager>.Instance.OpenIfClosed());
                }

                if (SingletonMonoBehaviour<StarTrackManager>.Instance.IsStartrackOpen())
                {
                    yield return StartCoroutine(SingletonMonoBehaviour<StarTrackManager>.Instance.HighlightPlayerElement());
                }

                yield return StartCoroutine(m_levels[levelCompletedEvent.m_levelIndex].LightUpStars(levelCompletedEvent));

                if (SingletonMonoBehaviour<StarTrackManager>.Instance.IsStartrackOpen())
                {
                    // Adds only the newly earned stars. For example, 3 stars now after 1 before
                    // adds 2.
                    yield return StartCoroutine(SingletonMonoBehaviour<StarTrackManager>.Instance.AddStarsAndAnimate(levelCompletedEvent.CurrentStars - levelCompletedEvent.m_previousStars));
                    yield return StartCoroutine(SingletonMonoBehaviour<StarTrackManager>.Instance.UnHighlightPlayerElement());
                }
                else
                {
                    // With no open star track, the counter is only refreshed.
                    EventManager.SendSimpleEvent(Events.StarTrackUpdateStarCounter);
                }

                yield return StartCoroutine(SingletonMonoBehaviour<StarTrackManager>.Instance.ShowRankRewardPopup(SingletonMonoBehaviour<SocialFriends>.Instance.IsInternetConnection));

                // Waiting after jumping a bit, there are some animations playing together
                yield return new WaitForSeconds(0.5f);
            }


            if (levelActivatedEvent != null)
            {
                // The scroll, the avatar move and the level activation start together. The
                // 1.5-second wait below gives them time to play before any popup appears.
                int levelIndex = levelActivatedEvent.m_levelIndex;

                SingletonMonoBehaviour<MapScroller>.Instance.ScrollToLevel(levelIndex);
                SingletonMonoBehaviour<AvatarManager>.Instance.AvatarPlayer.MoveToLevel(levelIndex);

                m_levels[levelIndex].Activate();

                yield return new WaitForSeconds(1.5f);

                // At most one popup opens: the first condition in this chain that is true.
                if (SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupMainMenuPromo>().ShowAd())
                {
                    // nothing to do
                }
                else if (SingletonMonoBehaviour<GameProgress>.Instance.HasToShowPromoPackPopupAfter(levelIndex - 1, GameProgress.PromoPrecondition.LevelComplete))
                {
                    SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupPromoPack>().Open();
                }
                else if (SingletonMonoBehaviour<GameProgress>.Instance.HasToShowFacebookPromoDialog(levelIndex))
                {
                    SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupFacebookPromo>().Open();
                }
                else if (levelIndex == 11 || (levelIndex - 1 >= 0 && SingletonMonoBehaviour<GameManager>.Instance.Levels[levelIndex - 1].IsGate))
                {
                    int episodeIndex = SingletonMonoBehaviour<GameManager>.Instance.GetEpisodeIndexByLevelIndex(levelIndex);
                    SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupEpisodeUnlocked>().UpdateModel(episodeIndex);
                    SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupEpisodeUnlocked>().Open();
                }
                else if (SingletonMonoBehaviour<GiftCodeHandler>.Instance.HasToShowGiftCodeDialog(levelIndex))
                {
                    SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupAlbumGiveaway>().Open();
                }
                else if (SingletonMonoBehaviour<GameProgress>.Instance.HasToShowAppRater())
                {
                    SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupAppRator>().Open();
                }
                else if (SingletonMonoBehaviour<GameProgress>.Instance.HasToShowSendLivesDialog())
                {
                    SingletonMonoBehaviour<GameProgress>.Instance.RegisterSendLivesDialogOpened();
                    SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupMessages>().UpdateModel(PopupMessages.MessagesMode.SendHearts, "map");
                    SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupMessages>().Open();
                }
                else if (SingletonMonoBehaviour<GameProgress>.Instance.HasToShowTreasureHuntPopup())
                {
                    int indexOfActiveLevel = SingletonMonoBehaviour<GameManager>.Instance.GetLevelIndexOfActiveTreasureHuntLevel();
                    SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupTreasureHunt>().UpdateModel(indexOfActiveLevel);
                    SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupTreasureHunt>().Open();
                }
                else if (levelIndex < SingletonMonoBehaviour<GameManager>.Instance.LevelsCount)
                {
                    PopupManager.ShowPopupsForStartingLevel(levelIndex);
                }
            }

            // Reached at the end of every branch-0 sequence. It restores input, resets the
            // hero-challenge flag and clears the queue, so each event plays only once.
            IsInputAllowed = true;
            SingletonMonoBehaviour<GameManager>.Instance.IsHeroChallengeJustCompleted = false;
            SingletonMonoBehaviour<GameManager>.Instance.ClearMapEvents();
        }
    }

    private void Update() 
    {
        // Escape acts only while input is allowed and no popup is open.
        if (m_isInputAllowed && Input.GetKeyUp(KeyCode.Escape) && !SingletonMonoBehaviour<PopupManager>.Instance.IsAnyPopupOpen())
		{
			SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupAreYouSure>().Open();
		}
	}
}
