/*
 * Draws the level score as a fill bar with bronze, silver and gold markers and makes the bar hop
 * up when an item is collected. Score updates and pickups arrive through EventManager; GrowAndGlow
 * tweens the fill from the previous score to the current one and lights markers whose limits were
 * just crossed. A three-state machine moves the container between idle and shifted heights, each
 * move tween's completion feeding AnimationComplete back into it. Level reset and level load
 * return everything to zero and restart the machine in its idle state.
 */
using System.Collections.Generic;
using UnityEngine;

public class Starbar : MonoBehaviour
{
    public GameObject m_container;
    public HorizontalBarController m_fillBar;
    public GameObject m_background;
    public GameObject m_overlay;
    public ParticleSystem m_particles;
    public GameObject m_starMarker1;
    public GameObject m_starMarker2;
    public GameObject m_starMarker3;

    /// <summary>
    /// Both targets are converted from HUD to main camera space by the properties below.
    /// </summary>
    [SerializeField] private Transform m_burnedItemsTarget = null;
    [SerializeField] private Transform m_burnedDiamondsTarget = null;

    public static readonly string StateNameScaledUpIdle = "ScaledUpIdle";

    public Vector3 BurnedItemsTargetPosition
    {
        get
        {
            return LevelCameras.WorldFromHudToMainPoint(m_burnedItemsTarget.position);
        }
    }

    public Vector3 BurnedDiamondsTargetPosition
    {
        get
        {
            return LevelCameras.WorldFromHudToMainPoint(m_burnedDiamondsTarget.position);
        }
    }

    /// <summary>
    /// Event-driven: Update only ticks it, and transitions fire from ProcessEvent calls.
    /// </summary>
    [SerializeField]    private FSM             m_shiftingFSM               = new FSM();

    [SerializeField]    List<Color>             m_tintColors                = new List<Color>();

    /// <summary>
    /// A value of 120 makes the bar full at 120 percent of the gold limit, leaving room past the
    /// gold marker.
    /// </summary>
    [Tooltip("As a percentage of goldstar limit")]
    [Range(100, 300)]
    public int              m_maxValueAsPercentage      = 120;

    [Header("Animation params")]
    public float            m_shiftUpTime               = 0.1f;   // [s]
    public float            m_shiftDownTime             = 0.1f;   // [s]
    public float            m_growTime                  = 1.0f;   // [s]
    public float            m_maxOverlayAlpha           = 0.7f;

    /// <summary>
    /// Kept so OnReset can restart the machine without building new states.
    /// </summary>
    private FSM.State       m_shiftingFSMStartState     = null;

    private float           m_idlePositionY;
    private float           m_shiftedPositionY;
    /// <summary>
    /// Score already shown on the bar; GrowAndGlow uses it as the start of the next fill tween and
    /// to detect limit crossings.
    /// </summary>
    private float           m_currentScore;

    private float MaxScoreValue
    {
        get 
        { 
            // Example: a gold limit of 1000 at 120 percent gives 1200, so a bronze limit of 300
            // sits at 0.25 of the bar.
            return LevelManager.Instance.StarLimitGold * m_maxValueAsPercentage / 100; 
        }
    }

    private void UpdateStarPosition(GameObject star, float percentage)
    {
        Bounds bounds = m_fillBar.GetFillBounds();
        Vector3 pos = star.transform.position;
        float size = bounds.size.x;
        // Only the x coordinate moves; a percentage of 0 is the left edge of the fill bounds and 1
        // the right edge.
        pos.x = bounds.min.x + percentage * size;
        star.transform.position = pos;
    }

    void UpdateTintColor()
    {
        // The index is clamped into the list, so episodes past the last colour reuse the last one.
        int episodeIndex = Mathf.Clamp(SingletonMonoBehaviour<GameManager>.Instance.GetCurrentEpisodeIndex(), 0, m_tintColors.Count - 1);
        m_background.GetComponent<SpriteRenderer>().color = m_tintColors[episodeIndex];
    }

    void Awake()
    {
        EventManager.Connect(Events.StarbarGotItem, OnStarbarGotItem);
        EventManager.Connect(Events.StarbarScoreUpdated, OnStarbarScoreUpdated);
        EventManager.Connect(Events.LevelReset, OnReset);
        EventManager.Connect(Events.LevelDataLoaded, OnReset);
        // Both heights come from the container's current position, so Awake must run while the
        // container is at its idle height.
        m_idlePositionY = m_container.transform.localPosition.y;

        // Hard coded shift amount from the idle position
        m_shiftedPositionY = m_container.transform.localPosition.y + 0.2f;

        m_fillBar.SetValue(0.0f);

        UpdateStarsPositions();
        UpdateTintColor();

        m_shiftingFSM.Start(BuildShiftingFSM(), gameObject);
    }

    /// <summary>
    /// Forwarded to the machine, which only reacts in Idle or ShiftingDown; pickups during
    /// ShiftingUp are ignored.
    /// </summary>
    void OnStarbarGotItem()
    {
        m_shiftingFSM.ProcessEvent(Events.StarbarGotItem);
    }

    void OnStarbarScoreUpdated()
    {
        GrowAndGlow();
    }

    void OnDestroy()
    {
        EventManager.Disconnect(Events.StarbarGotItem, OnStarbarGotItem);
        EventManager.Disconnect(Events.StarbarScoreUpdated, OnStarbarScoreUpdated);
        EventManager.Disconnect(Events.LevelReset, OnReset);
        EventManager.Disconnect(Events.LevelDataLoaded, OnReset);
    }

    /// <summary>
    /// Idle goes to ShiftingUp on a pickup, ShiftingUp to ShiftingDown when its tween completes,
    /// and ShiftingDown to Idle on completion or back to ShiftingUp on another pickup.
    /// </summary>
    FSM.State BuildShiftingFSM()
    {
        var stateIdle = new FSM.State
        {
            name = "Idle",
            fsm = m_shiftingFSM,
            onEnter = EnterIdle
        };

        var stateShiftingUp = new FSM.State
        {
            name = "ShiftingUp",
            fsm = m_shiftingFSM,
            onEnter = EnterShiftingUp
        };

        var stateShiftingDown = new FSM.State
        {
            name = "ShiftingDown",
            fsm = m_shiftingFSM,
            onEnter = EnterShiftingDown
        };

        stateIdle.AddTransition
        (
            new FSM.Transition
            {
                to = stateShiftingUp,
                processEvent = (eventId) =>
                {
                    return eventId == Events.StarbarGotItem;
                }
            }
        );

        stateShiftingUp.AddTransition
        (
            new FSM.Transition
            {
                to = stateShiftingDown,
                processEvent = (eventId) =>
                {
                    return eventId == Events.AnimationComplete;
                }
            }
        );

        stateShiftingDown.AddTransition
        (
            new FSM.Transition
            {
                to = stateShiftingUp,
                processEvent = (eventId) =>
                {
                    return eventId == Events.StarbarGotItem;
                }
            }
        );

        stateShiftingDown.AddTransition
        (
            new FSM.Transition
            {
                to = stateIdle,
                processEvent = (eventId) =>
                {
                    return eventId == Events.AnimationComplete;
                }
            }
        );

        m_shiftingFSMStartState = stateIdle;
        return stateIdle;
    }

    void EnterIdle(FSM.State state)
    {
        // Sets a transparent overlay and the exact idle height, so the bar rests at known values
        // whichever tween led here.
        m_overlay.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        m_container.transform.localPosition = new Vector3(m_container.transform.localPosition.x,
            m_idlePositionY, m_container.transform.localPosition.z);
    }

    void EnterShiftingUp(FSM.State state)
    {
        // The overlay fade and the move share m_shiftUpTime; only the move's completion advances
        // the machine.
        LeanTween.alpha(m_overlay, m_maxOverlayAlpha, m_shiftUpTime);

        LeanTween.moveLocalY(m_container, m_shiftedPositionY, m_shiftUpTime).setOnComplete(() =>
        {
            m_shiftingFSM.ProcessEvent(Events.AnimationComplete);
        });

        // Each pickup also refreshes the fill from the current score.
        GrowAndGlow();
    }

    void EnterShiftingDown(FSM.State state)
    {
        LeanTween.alpha(m_overlay, 0.0f, m_shiftDownTime);

        LeanTween.moveLocalY(m_container, m_idlePositionY, m_shiftDownTime).setOnComplete(() =>
        {
            m_shiftingFSM.ProcessEvent(Events.AnimationComplete);
        });
    }

    void Update()
    {
        m_shiftingFSM.Update();
    }

    public void UpdateStarsPositions()
    {
        UpdateStarPosition(m_starMarker1, LevelManager.Instance.StarLimitBronze / MaxScoreValue);
        UpdateStarPosition(m_starMarker2, LevelManager.Instance.StarLimitSilver / MaxScoreValue);
        UpdateStarPosition(m_starMarker3, LevelManager.Instance.StarLimitGold / MaxScoreValue);
    }

    /// <summary>
    /// Tweens are cancelled before values are reset so a running tween cannot overwrite the zeroed
    /// bar. Marker positions and tint are recomputed because the level limits and episode can
    /// differ after a load.
    /// </summary>
    void OnReset()
    {
        LeanTween.cancel(m_container);
        LeanTween.cancel(m_overlay);
        m_currentScore = 0;
        LeanTween.cancel(m_fillBar.gameObject);
        m_fillBar.GetComponent<Animator>().Play("Idle");
        m_fillBar.SetValue(0.0f);
        UpdateStarsPositions();
        UpdateTintColor();
        m_shiftingFSM.Start(m_shiftingFSMStartState, gameObject);

        // Setting state 0 and playing Idle from time 0 turns off any lit marker.
        m_starMarker1.GetComponentInChildren<Animator>().SetInteger("state", 0);
        m_starMarker1.GetComponentInChildren<Animator>().Play("Idle",0,0f);
        m_starMarker2.GetComponentInChildren<Animator>().SetInteger("state", 0);
        m_starMarker2.GetComponentInChildren<Animator>().Play("Idle",0,0f);
        m_starMarker3.GetComponentInChildren<Animator>().SetInteger("state", 0);
        m_starMarker3.GetComponentInChildren<Animator>().Play("Idle",0,0f);
    }

    void GrowAndGlow()
    {
        // Fill meter with scoreadded meter
        float addedScore = LevelManager.Instance.Score - m_currentScore;
        // m_currentScore now equals the level score, and m_currentScore − addedScore below is the
        // previous value.
        m_currentScore += addedScore;

        // A marker lights only when this update crosses its limit: the old score is below it and
        // the new one at or above. Example: bronze 500, old 450, new 520 lights marker 1; a later
        // update from 520 to 600 does not.
        if ((m_currentScore - addedScore < LevelManager.Instance.StarLimitBronze) && (m_currentScore >= LevelManager.Instance.StarLimitBronze))
        {
            m_starMarker1.GetComponentInChildren<Animator>().SetInteger("state", 1);
            Fabric.EventManager.Instance.PostEvent("Play/Game/Goal/Star1", Fabric.EventAction.PlaySound);
        }

        if ((m_currentScore - addedScore < LevelManager.Instance.StarLimitSilver) && (m_currentScore >= LevelManager.Instance.StarLimitSilver))
        {
            m_starMarker2.GetComponentInChildren<Animator>().SetInteger("state", 1);
            Fabric.EventManager.Instance.PostEvent("Play/Game/Goal/Star2", Fabric.EventAction.PlaySound);
        }

        if ((m_currentScore - addedScore < LevelManager.Instance.StarLimitGold) && (m_currentScore >= LevelManager.Instance.StarLimitGold))
        {
            m_starMarker3.GetComponentInChildren<Animator>().SetInteger("state", 1);
            Fabric.EventManager.Instance.PostEvent("Play/Game/Goal/Star3", Fabric.EventAction.PlaySound);
        }

        // Cancelling first lets the new fill start from the previous score instead of running
        // alongside an unfinished tween.
        LeanTween.cancel(m_fillBar.gameObject);
        // Fills from old/max to new/max over m_growTime; with a max of 1200, a change from 600 to
        // 900 tweens from 0.5 to 0.75.
        LeanTween.value(m_fillBar.gameObject, t =>
        {
            m_fillBar.SetValue(t);
        },
            (m_currentScore - addedScore) / MaxScoreValue, m_currentScore / MaxScoreValue, m_growTime).setEase(LeanTweenType.easeOutQuart).setOnComplete(
                  OnGrowingCompleted);

        m_particles.Play();
    }

    /// <summary>
    /// Runs when the fill tween completes, returning the bar animator to Idle and stopping the
    /// particles started by GrowAndGlow.
    /// </summary>
    void OnGrowingCompleted()
    {
    	m_fillBar.GetComponent<Animator>().Play("Idle");
		m_particles.Stop();
    }
}
