/*
 * Drives one entry of the star track list: a player, friend, rank or coming-soon item whose
 * visible images are chosen by a small state machine. SetData fills in the avatar, star count and
 * colour, hides every state-specific image and then enters the state for the given type, whose
 * enter handler turns its own images back on. A parent positions items and animates them with
 * MoveTo. Calls to Fade, DeactivatePassedRank, ReplaceWith and MovingPastPlayer made before MoveTo
 * decide what happens during that tween. The highlight coroutines scale the item up or back only
 * while it is in the player state.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarTrackItem : MonoBehaviour
{
    [SerializeField] private AvatarSprite      m_avatarSprite          = null;
    [SerializeField] private Text              m_numStarsText          = null;
    [SerializeField] private Image             m_avatarBGImage         = null;
    [SerializeField] private Image             m_rankBGImage           = null;
    [SerializeField] private Image             m_avatarImage           = null;
    [SerializeField] private Image             m_rankImage             = null;
    [SerializeField] private Image             m_rankPassedImage       = null;
    [SerializeField] private Image             m_playerExtraBorder     = null;
    [SerializeField] private Image             m_heartImage            = null;
    [SerializeField] private Text              m_comingSoonText        = null;
    [SerializeField] private CanvasGroup       m_canvasGroup           = null;
    [SerializeField] private Button            m_buttonComingSoon      = null;

    /// <summary>
    /// The machine object exists from construction, but its states are built in Awake by CreateFSM,
    /// so SetData, OpenPopup and the highlight coroutines rely on Awake having run first.
    /// </summary>
    private FSM m_fsm = new FSM();
    
    private readonly string m_statePlayerName               = "statePlayer";
    private readonly string m_statePlayerHighlightName      = "statePlayerHighlight";
    private readonly string m_stateRankName                 = "stateRank";
    private readonly string m_stateFriendName               = "stateFriend";
    private readonly string m_stateComingSoonName           = "stateComingSoon";

    /// <summary>
    /// Star count shown by this item; the rank state compares the player's total stars against it
    /// to decide whether the passed mark appears.
    /// </summary>
    private int                 m_numStars                  = 0;
    private Transform           m_transform                 = null;
    private GameObject          m_gameObject                = null;
    private Color               m_bgColor;
    /// <summary>
    /// Looked up by account id only for non-player items; it stays null for the player item.
    /// </summary>
    private SocialFriend        m_socialFriend              = null;
    /// <summary>
    /// CanvasGroup of another item, set by ReplaceWith; when present, fading during MoveTo changes
    /// that group's alpha in the middle and end ranges instead of this item's.
    /// </summary>
    private CanvasGroup         m_elementToMoveInstead      = null;

    private FSM.State           m_statePlayer               = null;
    private FSM.State           m_stateRank                 = null;
    private FSM.State           m_stateFriend               = null;
    private FSM.State           m_stateComingSoon           = null;

    // The algorithm to determine changing alphas below may need some explanation
    // It is quite straightforward: all would be clear if not we're always taking the player's StarTrack position as
    // reference point. It means we take the player's elementPosition.y value as a border, and everything below it
    // gets one alpha (m_startAlpha) and everything above another (m_endAlpha). If an item is passing the player's
    // position (crossing over it), we need to change alpha only when the border (player's elementPosition.y) is reached

    private float               m_startAlpha;                               // Alpha of items "below" player
    private float               m_endAlpha;                                 // Alpha of items "Above" player
    private bool                m_fadeWhileMoving           = false;        // Should we fade at all? It's for quick copy
    private float               m_fadeStartPos              = 0.0f;         // Changing alphas will be relative to SUBJ position
    private float               m_fadeEndPos                = 0.0f;         // Changing alphas will be relative yo SUBJ position

    /// <summary>
    /// Rank whose UI item is deactivated once this item moves to or below that rank's height; set
    /// by DeactivatePassedRank and read when MoveTo builds its tween.
    /// </summary>
    private StarTrackManager.StarTrackElement   m_rankToPass    = null;
    private System.Action                       m_rankPassCallback = null;  // Callback from parent to be called when rank is passed

    /// <summary>
    /// Set by MovingPastPlayer and cleared when the next MoveTo completes, at which point a rank
    /// item shows its passed image.
    /// </summary>
    private bool                m_movingPastPlayer          = false;

    /// <summary>
    /// Caches the transform and game object read by the per-frame tween callbacks, and builds the
    /// states before any SetData call can start the machine.
    /// </summary>
    private void Awake()
    {
        m_transform = transform;
        m_gameObject = gameObject;

        CreateFSM();
    }

    /// <summary>
    /// DisableStateSpecificImages must run before StartFSM, because each enter handler only enables
    /// its own images; in the other order the blanket disable would hide what the new state just
    /// turned on. The colour is only stored here and is applied by the enter handler.
    /// </summary>
    public void SetData(StarTrackManager.StarTrackElementType type, string accountId, int stars, Color color)
    {
        if (type == StarTrackManager.StarTrackElementType.PLAYER)
        {
            m_avatarSprite.SetPlayersAvatar();
        }
        else
        {
            // Friend, rank and coming-soon items all resolve an account id here; the avatar sprite
            // receives whatever the lookup returns.
            m_socialFriend = LeaderboardManager.LeaderboardScore.GetSocialFriendByAccountId(accountId);
            m_avatarSprite.SetSocialFriend(m_socialFriend);
        }

        m_numStars = stars;
		m_numStarsText.text = stars.ToString();
        m_bgColor = color;

        DisableStateSpecificImages();

        StartFSM(type);
    }

    public void SetPosition(Vector3 position)
    {
        m_transform.localPosition = position;
    }

    /// <summary>
    /// Keeps the stored number and the text in step; OnStarAdded later parses this text, so it must
    /// stay a plain integer.
    /// </summary>
    public void UpdateStarsTextUI(int newValue)
    {
        m_numStars = newValue;
        m_numStarsText.text = newValue.ToString();
    }

    /// <summary>
    /// Stores the colour for later state entries and recolours both backgrounds at once, whether or
    /// not they are currently enabled.
    /// </summary>
    public void SetColor(Color newColor)
    {
        m_bgColor = newColor;

        m_avatarBGImage.color = newColor;
        m_rankBGImage.color = newColor;
    }

    public void SetAlpha(float alpha)
    {
        m_canvasGroup.alpha = alpha;
    }

    /// <summary>
    /// Only records the other item's CanvasGroup; it takes effect at the next MoveTo.
    /// </summary>
    public void ReplaceWith(StarTrackManager.StarTrackElement rankOnTop)
    {
        m_elementToMoveInstead = rankOnTop.UIItem.gameObject.GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Must be called before MoveTo, which reads the flag when it builds the tween; the completion
    /// handler clears it again. The alpha is set to startAlpha at once so the item does not show
    /// its old alpha before the first update.
    /// </summary>
    public void Fade(float startAlpha, float endAlpha, float startY, float endY)
    {
        m_canvasGroup.alpha = startAlpha;

        m_fadeWhileMoving = true;

        m_startAlpha = startAlpha;
        m_endAlpha = endAlpha;

        m_fadeStartPos = startY;
        m_fadeEndPos = endY;
    }

    /// <summary>
    /// Only an item in the coming-soon state reacts; taps in any other state do nothing.
    /// </summary>
    public void OpenPopup()
    {
        if (m_fsm.IsCurrent(m_stateComingSoon))
        {
            PopupGenericError popup = SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupGenericError>();
            popup.UpdateModel(PopupGenericError.Mode.OtherError, "TID_DESCR_COMING_SOON");
            popup.Open();

            GameAnalytics.ComingSoonPressed();
        }
    }

    /// <summary>
    /// Animates this instance to new position. Can also replace with alternative item or fade it when needed.
    /// </summary>
    public void MoveTo(Vector3 newPosition, float duration, System.Action finishedCallback = null)
    {
        // The tween updates the local position every frame, and the rank and fade checks below
        // read m_transform.localPosition to follow it.
        var tw = LeanTween.moveLocal(m_gameObject, newPosition, duration)
            .setEase(LeanTweenType.easeOutSine);

        // Without fading, the rank check is attached here; with fading, the fade update handler
        // further down runs the check itself, so the check is attached once in either case.
        if (m_rankToPass != null && !m_fadeWhileMoving)
        {
            tw.setOnUpdate((Vector3 val) =>
            {
                CheckForRankPassed();
            });

            // If it needs to be hidden it will hide another element
            if (m_elementToMoveInstead)
            {
                // The replacement element is snapped to this item's starting position once; it
                // does not follow the tween afterwards.
                m_elementToMoveInstead.transform.localPosition = m_transform.localPosition;
            }
        }

        tw.onComplete = () =>
        {
            finishedCallback?.Invoke();

            // Set end alpha to prevent it from being mistakenly fading during summary phase
            if (m_fadeWhileMoving)
            {
                m_canvasGroup.alpha = m_endAlpha;
            }

            if (m_movingPastPlayer)
            {
                if (m_fsm.IsCurrent(m_stateRank))
                {
                    // Only a rank item gets the passed mark here; in other states the flag is
                    // simply dropped.
                    m_rankPassedImage.enabled = true;
                }
                m_movingPastPlayer = false;
            }

            // Once cleared, a later MoveTo is a plain move unless Fade is called again.
            m_fadeWhileMoving = false;
        };

        if (m_fadeWhileMoving)
        {
            // Items are handled as moving downward: above fadeStartPos they keep startAlpha,
            // between the two borders alpha is interpolated, and below fadeEndPos they get
            // endAlpha. A position exactly on either border matches no branch and leaves alpha
            // unchanged for that frame.
            tw.setOnUpdate((Vector3 val) =>
            {
                 // Moving to a position where rank should be removed
                if (m_rankToPass != null)
                    CheckForRankPassed();

                // Fading animation
                if (m_transform.localPosition.y > m_fadeStartPos)
                {
                    m_canvasGroup.alpha = m_startAlpha; // First value
                }
                else if (m_transform.localPosition.y < m_fadeStartPos && m_transform.localPosition.y > m_fadeEndPos)
                {
                    // Linear interpolation by height. Example: startY 100, endY 0, startAlpha 1
                    // and endAlpha 0.3 at y 50 give 1 + ((50 − 100) / (0 − 100)) × (0.3 − 1) = 1 +
                    // 0.5 × −0.7 = 0.65.
                    var newAlpha = m_startAlpha + ((m_transform.localPosition.y - m_fadeStartPos) / (m_fadeEndPos - m_fadeStartPos)) * (m_endAlpha - m_startAlpha);

                    // Setting alpha. Can be done on RankUI itself or provided alternative RankUI
                    if (m_elementToMoveInstead)
                    {
                        m_elementToMoveInstead.alpha = newAlpha;
                    }
                    else
                    {
                        m_canvasGroup.alpha = newAlpha;
                    }
                }
                else if (m_transform.localPosition.y < m_fadeEndPos)
                {
                    if (m_elementToMoveInstead)
                    {
                        m_elementToMoveInstead.alpha = m_endAlpha;
                    }
                    else
                    {
                        m_canvasGroup.alpha = m_endAlpha;
                    }
                }
            });
        }
    }

    /// <summary>
    /// This method checks whether or not this rank item has reached an element over which it should replace
    /// </summary>
    private void CheckForRankPassed()
    {
        // CompareTo returning zero or less means this item is at or below the rank's height. The
        // check runs on every tween update, so after that point the rank is deactivated and the
        // callback invoked again on each later update of the same tween.
        var currentPos = m_transform.localPosition;
        if (currentPos.y.CompareTo(m_rankToPass.UIItem.gameObject.transform.localPosition.y) <= 0)
        {
            m_rankToPass.UIItem.gameObject.SetActive(false);
            m_rankPassCallback?.Invoke();
        }
    }

    /// <summary>
    /// Only stores the rank and callback; MoveTo reads them when it builds the tween, and they stay
    /// set for later moves.
    /// </summary>
    public void DeactivatePassedRank(StarTrackManager.StarTrackElement rank, System.Action action)
    {
        m_rankToPass = rank;
        m_rankPassCallback = action;
    }

    /// <summary>
    /// Clears every image and text that any state enables, so a new state starts from an empty
    /// item; the heart image is not touched here, only the coming-soon state disables it.
    /// </summary>
    private void DisableStateSpecificImages()
    {
        m_avatarImage.enabled = false;
        m_avatarBGImage.enabled = false;
        m_playerExtraBorder.enabled = false;
        m_rankBGImage.enabled = false;
        m_rankImage.enabled = false;
        m_rankPassedImage.enabled = false;
        m_comingSoonText.enabled = false;
        m_numStarsText.enabled = false;
        m_buttonComingSoon.enabled = false;
    }

    #region FSM

    /// <summary>
    /// Builds four states with no transitions between them; each is entered directly through Start.
    /// Only the player state has an exit handler, which undoes its event subscription.
    /// </summary>
    private void CreateFSM()
    {
        m_statePlayer = new FSM.State
        {
            name = m_statePlayerName,
            fsm = m_fsm,
            onEnter = OnEnterPlayerState,
            onExit = OnExitPlayerState
        };

        m_stateRank = new FSM.State
        {
            name = m_stateRankName,
            fsm = m_fsm,
            onEnter = OnEnterRankState
        };

        m_stateFriend = new FSM.State
        {
            name = m_stateFriendName,
            fsm = m_fsm,
            onEnter = OnEnterFriendState
        };

        m_stateComingSoon = new FSM.State
		{
			name = m_stateComingSoonName,
			fsm = m_fsm,
            onEnter = OnEnterComingSoonState
		};
    }

    /// <summary>
    /// Adds one to the number currently shown rather than to m_numStars; int.Parse throws if the
    /// text is not an integer.
    /// </summary>
    private void OnStarAdded()
    {
        if (m_numStarsText != null)
        {
            m_numStarsText.text = ((int.Parse(m_numStarsText.text)) + 1).ToString();
        }
    }

    private void OnEnterPlayerState(FSM.State state)
    {
        // The subscription lasts while the item is in the player state and is removed in
        // OnExitPlayerState.
        EventManager.Connect(Events.StarTrackStarAdded, OnStarAdded);

        m_avatarImage.enabled = true;
        m_avatarBGImage.enabled = true;
        m_avatarBGImage.color = m_bgColor;
        // The extra border sets the player apart from friend items, which otherwise enable the
        // same images.
        m_playerExtraBorder.enabled = true;
        m_numStarsText.enabled = true;
    }

    private void OnExitPlayerState(FSM.State state)
    {
        EventManager.Disconnect(Events.StarTrackStarAdded, OnStarAdded);
    }

    private void OnEnterRankState(FSM.State state)
    {
        m_rankBGImage.enabled = true;
        m_rankBGImage.color = m_bgColor;
        m_rankImage.enabled = true;
        m_numStarsText.enabled = true;
        
        m_buttonComingSoon.enabled = true;

        // The passed mark shows when the player's total reaches this rank's count, e.g. a total of
        // 40 against a rank of 40 or fewer.
        if (SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.CountAllStars(false) >= m_numStars)
            m_rankPassedImage.enabled = true;
    }

    private void OnEnterFriendState(FSM.State state)
	{
        m_avatarImage.enabled = true;
        m_avatarBGImage.enabled = true;
        m_avatarBGImage.color = m_bgColor;
        m_numStarsText.enabled = true;
    }

    private void OnEnterComingSoonState(FSM.State state)
	{
        m_comingSoonText.enabled = true;
        m_rankBGImage.enabled = true;

        // Coming-soon items show text in place of a star count and hide the heart image.
        m_numStarsText.enabled = false;
        
        m_buttonComingSoon.enabled = true;

        m_heartImage.enabled = false;
    }

    /// <summary>
    /// Yielding the inner coroutine lets a caller wait until the scale tween finishes; items in
    /// other states finish at once without scaling.
    /// </summary>
    public System.Collections.IEnumerator HighlightElement()
    {
        if (m_fsm.IsCurrent(m_statePlayer))
        {
            yield return StartCoroutine(HighlightElementInternal());
        }
    }

    public System.Collections.IEnumerator UnhighlightElement()
    {
        if (m_fsm.IsCurrent(m_statePlayer))
        {
            yield return StartCoroutine(UnhighlightElementInternal());
            // After scaling back, the machine is started in the player state again.
            m_fsm.Start(m_statePlayer, m_gameObject);
        }
    }

    private System.Collections.IEnumerator HighlightElementInternal()
    {
        bool playerScaled = false;

        // Scales to 1.2 over 0.3 s; the loop below yields each frame until the tween's completion
        // sets the flag.
        LeanTween.scale(m_gameObject, new Vector3(1.2f, 1.2f, 1.2f), 0.3f).setEase(LeanTweenType.easeInOutBack).onComplete = () =>
        {
            playerScaled = true;
        };

        while (playerScaled == false)
        {
            yield return null;
        }
    }

    private System.Collections.IEnumerator UnhighlightElementInternal()
    {
        bool playerScaled = false;

        LeanTween.scale(m_gameObject, new Vector3(1.0f, 1.0f, 1.0f), 0.3f).setEase(LeanTweenType.easeInOutBack).onComplete = () =>
        {
            playerScaled = true;
        };

        while (playerScaled == false)
        {
            yield return null;
        }
    }

    /// <summary>
    /// A type not listed leaves the machine unstarted, so the item keeps every state image hidden
    /// by SetData.
    /// </summary>
    private void StartFSM(StarTrackManager.StarTrackElementType type)
    {
        switch (type)
        {
            case StarTrackManager.StarTrackElementType.COMING_SOON:
                m_fsm.Start(m_stateComingSoon, gameObject);
                break;

            case StarTrackManager.StarTrackElementType.PLAYER:
                m_fsm.Start(m_statePlayer, gameObject);
                break;

            case StarTrackManager.StarTrackElementType.FRIEND:
                m_fsm.Start(m_stateFriend, gameObject);
                break;

            case StarTrackManager.StarTrackElementType.RANK:
                m_fsm.Start(m_stateRank, gameObject);
                break;
        }
    }

    /// <summary>
    /// Sets a one-shot flag consumed by the completion of the next MoveTo.
    /// </summary>
    public void MovingPastPlayer()
    {
        m_movingPastPlayer = true;
    }

    #endregion
}
