/*
 * Drives one level marker on the map through a small state machine with face-down (inactive),
 * face-up (active) and starting states. The machine is rebuilt whenever the server config or game
 * progress changes. Entering the inactive or active state refreshes the button, number, stars,
 * challenge icon and glow from GameManager and GameProgress. A click in the active state plays a
 * hop animation, then opens the start-level or out-of-hearts popups. Activate flips a face-down
 * marker upright and moves it to active, and LightUpStars fills newly earned stars one by one
 * after a level is completed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SelectableLevel : MapClickableObject
{
	/// <summary>
	/// State names used both to build the FSM and to check CurrentStateName, so they must stay in
	/// step with BuildFSM.
	/// </summary>
	private const string m_stateNameLevelInactive = "LevelInactive";
	private const string m_stateNameLevelActive = "LevelActive";
    private const string m_stateNameLevelStarting = "LevelStarting";

	[SerializeField]
	private GameObject m_mainContainer;
    [SerializeField]
    private SpriteFontText m_levelNumber;
    [SerializeField]
    private SpriteFontText m_levelNumberLocked;   
    [SerializeField]
    private GameObject m_extraStarsContainer;
    [SerializeField]
    private GameObject m_buttonNormal;
    [SerializeField]
    private GameObject m_buttonHero;
    [SerializeField]
    private int m_levelIndex;
    [SerializeField]
    private MapChallengeIcon m_challengeIcon;
    [SerializeField]
    private Animator m_levelClickedIndicator;
    [SerializeField]
    private Transform m_playerAvatarTransform;
    [SerializeField]
    private List<Transform> m_friendAvatarTransforms;
    [SerializeField]
    private MapLevelBaseElement m_mapLevelBaseElement;
    [SerializeField]
    private GameObject m_selectedObjectGlow;

    [SerializeField]
    private List<MapStar> m_stars = new List<MapStar>();
    [SerializeField]
    private List<MapStar> m_extraStars = new List<MapStar>();

    [SerializeField]
    private float m_jumpDuration = 0.25f;
    [SerializeField]
    private float m_jumpHeight = 0.25f;
    [SerializeField]
    private float m_shiftDuration = 0.05f;
    [SerializeField]
    private float m_shiftHeight = 0.05f;

	[SerializeField]
	private FSM m_fsm = new FSM();
	/// <summary>
	/// Upright local rotation of the main container, captured in Start; face-down is this rotation
	/// plus 180 degrees on X.
	/// </summary>
	private Quaternion m_originalRotation;

    public Transform PlayerAvatarTransform
	{
        get
        {
            return m_playerAvatarTransform;
        }
    }
    public List<Transform> FriendAvatarTransforms
    {
        get
        {
            return m_friendAvatarTransforms;
        }
    }

    /// <summary>
    /// Unlocked means this index is at or below the furthest level reached, e.g. index 4 with
    /// LastLevelIndex 6 is active.
    /// </summary>
    private bool IsActive
    {
        get { return m_levelIndex <= SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.LastLevelIndex; }
    }
    
    private bool IsHeroChallenge
    {
        get { return SingletonMonoBehaviour<GameManager>.Instance.MainLevelsBranch.IsHeroChallengeLevel(m_levelIndex); }
    }

    public void SetLevelIndex(int levelIndex)
    {
        m_levelIndex = levelIndex;
    }
    
    /// <summary>
    /// Fills only the stars gained this time, comparing m_previousStars with CurrentStars. Example:
    /// previous 1 and current 3 leaves star one alone, lights star two after 0.85 s and star three
    /// after 1.2 s. Hero challenge extra stars follow 0.5 s later, 0.1 s apart.
    /// </summary>
    public IEnumerator LightUpStars(MapEventLevelCompleted mapEvent)
    {        
        var delay = 0.5f;

        yield return new WaitForSeconds(delay);
        
        // Expects at least three entries in m_stars.
        if (mapEvent.m_previousStars < 1 && mapEvent.CurrentStars >= 1)
        {
            LightUpStar(m_stars[0]);
        }
        
        yield return new WaitForSeconds(0.35f);
        
        if (mapEvent.m_previousStars < 2 && mapEvent.CurrentStars >= 2)
        {
            LightUpStar(m_stars[1]);
        }
        
        yield return new WaitForSeconds(0.35f);
        
        if (mapEvent.m_previousStars < 3 && mapEvent.CurrentStars >= 3)
        {
            LightUpStar(m_stars[2]);
        }
        
        yield return new WaitForSeconds(delay);


        if (SingletonMonoBehaviour<GameManager>.Instance.IsHeroChallengeJustCompleted)
        {
            foreach (var star in m_extraStars)
            {
                LightUpStar(star);
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// Plays the star sound, sets the star full and shows its particle burst together.
    /// </summary>
    private void LightUpStar(MapStar star)
    {
        Fabric.EventManager.Instance.PostEvent("Play/Map/StarGiven");
        star.SetStarFull();
        star.ShowParticleEffect();
    }
    
    public void Activate()
    {
        Flip();
    }

    /// <summary>
    /// Glows only when face-up or starting, and only on the furthest reached level or on the last
    /// level of the main branch.
    /// </summary>
    public void UpdateGlow()
    {
        var startsGlowing = (m_fsm.CurrentStateName.Equals(m_stateNameLevelActive) || m_fsm.CurrentStateName.Equals(m_stateNameLevelStarting))
                            && (SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.LastLevelIndex == m_levelIndex
                            || m_levelIndex == SingletonMonoBehaviour<GameManager>.Instance.MainLevelsBranch.LevelsCount - 1);
        m_selectedObjectGlow.SetActive(startsGlowing);
    }
    
    /// <summary>
    /// The upright rotation is reached by lerping from face-down back to original over 0.5 s. In
    /// parallel, the container rises 0.4 over a third of a second and bounces back down. The
    /// rotation's completion raises MapLevelActivate, taking the FSM from inactive to active.
    /// </summary>
    private void Flip()
    {	
        Quaternion fromRotation = Quaternion.Euler(m_originalRotation.eulerAngles.x + 180f, m_originalRotation.eulerAngles.y, m_originalRotation.eulerAngles.z);
        Quaternion toRotation = m_originalRotation;
        float halfflipDuration = 0.5f;

        float jumpDuration = 0.5f;

        LeanTween.moveY(m_mainContainer, m_mainContainer.transform.position.y + 0.4f, halfflipDuration * 2f / 3f).setOnComplete ( () => {
            // Position is read again when the rise ends, so subtracting 0.4 here returns the
            // container to its starting height.
            LeanTween.moveY(m_mainContainer, m_mainContainer.transform.position.y - 0.4f, jumpDuration).setEase(LeanTweenType.easeOutBounce);
        });

        LeanTween.value(m_mainContainer, (float t) => {
            m_mainContainer.transform.localRotation = Quaternion.Lerp(fromRotation, toRotation, t);
        }, 0, 1, halfflipDuration).setEase(LeanTweenType.easeInOutSine).setOnComplete(
            () => {
                m_fsm.ProcessEvent(Events.MapLevelActivate);        
            });
    }

    private void OnDestroy()
    {
        // Stops any LightUpStars coroutine still running on this object.
        StopAllCoroutines();

        EventManager.Disconnect(Events.ServerGameConfigUpdate, OnServerMapUpdated);
        EventManager.Disconnect(Events.GameProgressUpdated, OnServerMapUpdated);
    }

	protected override void Start()
	{
		base.Start();
		
		EventManager.Connect(Events.ServerGameConfigUpdate, OnServerMapUpdated);
        EventManager.Connect(Events.GameProgressUpdated, OnServerMapUpdated);
		
		if (SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.VisualThemes != null)
		{
		    // When both theme sources exist, the VisualThemesMap texture set below overwrites this
		    // one.
		    m_mapLevelBaseElement.SetBaseTexture(SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.VisualThemes.GetLevelBaseElementTexture(m_levelIndex));
		}
        if (SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.VisualThemesMap != null)
        {
            m_mapLevelBaseElement.SetBaseTexture(SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.VisualThemesMap.GetLevelBaseElementTexture(m_levelIndex));
        }

		// Must be captured before the FSM starts, because entering the first state calls
		// UpdateVisuals, which reads this rotation.
		m_originalRotation = m_mainContainer.transform.localRotation;		
		
		m_fsm.Start(BuildFSM(), gameObject);
	}

	protected override void Update()
	{
		m_fsm.Update();
	}
	
	/// <summary>
	/// Restarts the FSM from a freshly chosen initial state so the marker reflects new config or
	/// progress; running coroutines are stopped first.
	/// </summary>
	private void OnServerMapUpdated()
	{
		StopAllCoroutines();		
		m_fsm.Start(BuildFSM(), gameObject);
	}

    /// <summary>
    /// Three states are built, linked inactive to active on MapLevelActivate, active to starting on
    /// MapLevelStart, and starting back to active on AnimationComplete. There is no transition back
    /// to inactive. The return value is the state the FSM begins in.
    /// </summary>
    private FSM.State BuildFSM()
    {
        var inactiveState = new FSM.State()
        {
            name = m_stateNameLevelInactive,
            fsm = m_fsm,
            onEnter = UpdateVisuals,
            onUpdate = (s) => {
                HandleInput();
            }
        };
        
        var activeState = new FSM.State()
        {
            name = m_stateNameLevelActive,
            fsm = m_fsm,
            onEnter = UpdateVisuals,
            onUpdate = (s) => {
                HandleInput();
            }
        };
        
        // Has no onUpdate, so HandleInput is not polled while the start animation runs.
        var startingState = new FSM.State()
        {
            name = m_stateNameLevelStarting,
            fsm = m_fsm,
            onEnter = OnEnterStartLevel
        };
        
        inactiveState.AddTransition(new FSM.Transition()
        {
            to = activeState,
            processEvent = (Events eventId) => eventId == Events.MapLevelActivate
        });
        
        activeState.AddTransition(new FSM.Transition()
        {
            to = startingState,
            processEvent = (Events eventId) => eventId == Events.MapLevelStart
        });
        
        startingState.AddTransition(new FSM.Transition()
        {
            to = activeState,
            processEvent = (Events eventId) => eventId == Events.AnimationComplete
        });        

        // A queued MapEventLevelActivated for this index means the unlock has yet to be shown.
        var levelActivatedEventExists = SingletonMonoBehaviour<GameManager>.Instance.MapEvents.FindIndex(
                                            (e) => e is MapEventLevelActivated && (e as MapEventLevelActivated).m_levelIndex == m_levelIndex) != -1;

        // Even an unlocked level starts face-down while its activation event is pending, so the
        // flip can reveal it.
        if (IsActive && !levelActivatedEventExists)
        {
            return activeState;
        }
        else
        {
            return inactiveState;
        }
    }
  
    private void UpdateVisuals(FSM.State state)
    {
        UpdateButton();
        UpdateLevelNumber();        
        UpdateStars();
        UpdateChallenge();
        UpdateGlow();

        // Sets the rotation directly rather than animating it: face-down for inactive, upright
        // otherwise.
        if (m_fsm.CurrentStateName.Equals(m_stateNameLevelInactive))
        {
            m_mainContainer.transform.localRotation = Quaternion.Euler(m_originalRotation.eulerAngles.x + 180f, 
                                                                m_originalRotation.eulerAngles.y, 
                                                                m_originalRotation.eulerAngles.z);            
        }
        else
        {
            m_mainContainer.transform.localRotation = m_originalRotation;
        }
    }

	protected override void ScrollToLevel()
	{
		SingletonMonoBehaviour<MapScroller, SingletonPolicyBase>.Instance.ScrollToLevel(m_levelIndex);
	}

    /// <summary>
    /// Blocks map input, then hops the container: down by shift, up by jump, down by jump minus
    /// shift. With the defaults the heights run y0-0.05, y0+0.20, y0, ending where it began. After
    /// the last move, input is restored and branch 0 is selected. The level popups open if any
    /// lives remain; otherwise the out-of-hearts popup opens, wired to start the level or show
    /// notifications. AnimationComplete then returns the FSM to active.
    /// </summary>
    private void OnEnterStartLevel(FSM.State state)
    {
        m_levelClickedIndicator.SetTrigger("Show");
        Fabric.EventManager.Instance.PostEvent("Play/Map/Level/Select");

        SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.IsInputAllowed = false;

        LeanTween.moveY (m_mainContainer, m_mainContainer.transform.position.y - m_shiftHeight, m_shiftDuration).setOnComplete (() => {
            LeanTween.moveY (m_mainContainer, m_mainContainer.transform.position.y + m_jumpHeight, m_jumpDuration).setEase(LeanTweenType.easeOutSine).setOnComplete(() => {
                LeanTween.moveY (m_mainContainer, m_mainContainer.transform.position.y - m_jumpHeight + m_shiftHeight, m_jumpDuration).setEase(LeanTweenType.easeInSine).setOnComplete(() => {
                    SingletonMonoBehaviour<MapManager, SingletonPolicyBase>.Instance.IsInputAllowed = true;

                    SingletonMonoBehaviour<GameManager>.Instance.SetCurrentLevelsBranchIndex(0);

                    if (SingletonMonoBehaviour<Inventory, SingletonPolicyDontDestroy>.Instance.LivesCount > 0)
                    {
                        PopupManager.ShowPopupsForStartingLevel(m_levelIndex);
                    }
                    else
                    {
                        SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupOutOfHearts>().UpdateMode(PopupOutOfHearts.Mode.OutOfHearts);
                        SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupOutOfHearts>().UpdateModel(
                            ()=> {                                                                                        
                                PopupManager.ShowPopupsForStartingLevel(m_levelIndex);
                        },
                            ()=> {                                                                                                                                    
                                PopupManager.ShowPopupNotifications(null);
                        });
                        SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupOutOfHearts>().Open(null);
                    }

                    m_fsm.ProcessEvent(Events.AnimationComplete);
                });
            });
        });
    }

    /// <summary>
    /// Clicks are ignored in the inactive and starting states, so a second tap during the hop
    /// cannot restart it.
    /// </summary>
    protected override void ProcessLevelInput()
    {
        if (m_fsm.CurrentStateName.Equals(m_stateNameLevelActive))
        {            
            m_fsm.ProcessEvent(Events.MapLevelStart);
        }
    }

    private void UpdateButton()
    {
        m_buttonNormal.SetActive(!IsHeroChallenge);
        m_buttonHero.SetActive(IsHeroChallenge);
    }

    private void UpdateLevelNumber()
    {
        // Shown numbers are one-based, e.g. index 4 displays "5". The unlocked label is blank
        // while locked; the locked label always carries the number.
        m_levelNumber.Text = IsActive ? (m_levelIndex + 1).ToString() : string.Empty;
        m_levelNumberLocked.Text = (m_levelIndex + 1).ToString();
        m_levelNumber.gameObject.SetActive(!IsHeroChallenge);
    }
    
    /// <summary>
    /// Star count comes from a pending MapEventLevelCompleted for this level on branch 0 if there
    /// is one, using its previous count so LightUpStars can animate the rise. Otherwise it comes
    /// from saved progress. Example: 2 stars fills the first two and empties the third.
    /// </summary>
    private void UpdateStars()
    {
        MapEvent mapEvent = null;
        if (SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelsBranchIndex == 0)
        {
            mapEvent = SingletonMonoBehaviour<GameManager>.Instance.MapEvents.Find(
                                            (e) => {
                return e is MapEventLevelCompleted 
                    && (e as MapEventLevelCompleted).m_levelIndex == m_levelIndex;
            });
        }

        var stars = mapEvent == null ? 
            SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.GetLevelStars(SingletonMonoBehaviour<GameManager>.Instance.MainLevelsBranch.GetLevelDataNameByLevelIndex(m_levelIndex)) 
                : (mapEvent as MapEventLevelCompleted).m_previousStars;
        
        if (stars > 0)
        {
            m_stars[0].SetStarFull();
        }
        else
        {
            m_stars[0].SetStarEmpty();
        }
        
        if (stars > 1)
        {
            m_stars[1].SetStarFull();
        }
        else
        {
            m_stars[1].SetStarEmpty();
        }
        
        if (stars > 2)
        {
            m_stars[2].SetStarFull();
        }
        else
        {
            m_stars[2].SetStarEmpty();
        }

        m_extraStarsContainer.SetActive(IsHeroChallenge);

        // Skipped right after a hero challenge is completed, leaving the extra stars for
        // LightUpStars to fill.
        if (IsHeroChallenge && ! SingletonMonoBehaviour<GameManager>.Instance.IsHeroChallengeJustCompleted)
        {
            var completed = SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.IsHeroChallengeCompleted(m_levelIndex);
            foreach (var star in m_extraStars)
            {
                if (completed)
                {
                    star.SetStarFull();
                }
                else
                {
                    star.SetStarEmpty();
                }
            }
        }
    }

    private void UpdateChallenge()
    {
        // Without level data for this index the icon is left as it was.
        if (SingletonMonoBehaviour<GameManager>.Instance.MainLevelsBranch.Levels[m_levelIndex] != null)
        {        
            if (IsHeroChallenge)
            {
                m_challengeIcon.SetHeroChallenge();
            }
            else
            {
                // Level types not listed in the switch leave the icon unchanged.
                switch (SingletonMonoBehaviour<GameManager>.Instance.MainLevelsBranch.Levels[m_levelIndex].m_type)
                {
                    case LevelData.LevelType.Score:
                        m_challengeIcon.SetScore();
                        break;
                    case LevelData.LevelType.Mirror:
                        m_challengeIcon.SetMirror();
                        break;
                    case LevelData.LevelType.Treasurebox:
                        m_challengeIcon.SetTreasurebox();
                        break;
                    case LevelData.LevelType.Brooch:
                        m_challengeIcon.SetBrooch();
                        break;
                }
            }
        }        
    }
}
