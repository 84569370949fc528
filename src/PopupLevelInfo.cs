/*
 * Runs the level-start popup: it shows the level number or expiry countdown, animates the stars
 * already earned on that level, and offers play and close buttons. Opening scales every star to
 * zero and hides both buttons. The buttons come back when the opening state is left, and the stars
 * grow in once the popup is fully opened. A single in-progress flag makes sure only one of play or
 * close takes effect per showing, and UpdateView clears that flag each time the view refreshes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupLevelInfo : PopupBase 
{
    // Timings of the stars appearing.
    private float                           m_starAppearTime            = 0.5f;
    /// <summary>
    /// Each extra star starts this many seconds after the previous one. With the defaults, stars
    /// one, two and three start at 0, 0.25 and 0.5 seconds, and each scales up over 0.5 seconds.
    /// </summary>
    private float                           m_starDelayAdd              = 0.25f;

    // Tween type of elemnts animation.
    private LeanTweenType                   m_animationTweenType        = LeanTweenType.easeOutBack; 

    // Number of the currect level.
    private int                             m_levelNumber               = 0;

    [SerializeField]
    private Text                            m_levelText                 = null;

    [SerializeField]
    private LevelExpiresCountdown           m_containerLevelExpires     = null;

    [SerializeField]
    private Image[]                         m_stars                     = null;

    [SerializeField]
    private Button                          m_closeButton               = null;
    [SerializeField]
    private Button                          m_playButton                = null;

    /// <summary>
    /// Set by the first play or close action and cleared in UpdateView, so a second tap before the
    /// popup reopens is ignored.
    /// </summary>
    private bool                            m_isActionInProgress        = false;

    public void UpdateModel(int levelNumber)
    {
        m_levelNumber = levelNumber;
    }

    public void OnPlay()
    {
        if (!m_isActionInProgress)
        {
            // Only the close button is hidden at once, so it cannot be pressed while the popup
            // slides out.
            HideButtonImmediate(m_closeButton);
            
            Close( delegate 
                {
                    // The level starts from the callback handed to Close, not straight away.
                    SingletonMonoBehaviour<GameManager>.Instance.StartLevel(m_levelNumber);
                }, false
            );

            m_isActionInProgress = true;
        }
    }

    public void OnClose()
    {
        if (!m_isActionInProgress)
        {
            // The brief popup is closed here explicitly, while the leaderboard and challenge
            // companions are closed in OnEnterClosing.
            SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupLevelBrief>().Close();

            Close();

            m_isActionInProgress = true;
        }
    }

    public override void OnBackButtonPress()
    {
        OnClose();
    }

    /// <summary>
    /// Lets other UI fill a text field with this level's challenge description, using the stored
    /// level number.
    /// </summary>
    public void SetChallengeText(Text text)
    {
        PopupUtils.SetChallengeText(text, m_levelNumber);
    }

    protected override void UpdateView()
    {
        UpdateTitle();
        m_isActionInProgress = false;
    }

    private void UpdateTitle()
    {
        int levelsBranchIndex = SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelsBranchIndex;

        // Level number title label.
        m_levelText.gameObject.SetActive(levelsBranchIndex == 0);
        
        // Level expires container.
        m_containerLevelExpires.gameObject.SetActive(levelsBranchIndex == 1);
        
        if (levelsBranchIndex == 0)
        {
            // Zero-based index, so index 0 is shown as "1".
            m_levelText.text = (m_levelNumber + 1).ToString();
        }
        else
        {
            m_containerLevelExpires.UpdateModel(m_levelNumber);
        }
    }

    protected override void OnEnterOpened(FSM.State state)
    {
        UpdateStars();
    }

    protected override void OnEnterOpening(FSM.State state)
	{
		base.OnEnterOpening(state);

        // Stars must start at zero scale so the tweens in UpdateStars grow them from nothing.
        // Stars not earned stay invisible.
        ResetStars();
        HideButtons();

        // If special level, update levelexpires container.
        if (SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelsBranchIndex == 1)
        {
            m_containerLevelExpires.StartCountdown();
        }
	}

	protected override void OnExitOpening(FSM.State state)
    {
        base.OnExitOpened(state);

        ShowButtons();
    }

	protected override void OnEnterClosing(FSM.State state)
	{
		base.OnEnterClosing(state);

		SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupLeaderboard>().Close();
		SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupCharacterChallenge>().Close();
    }

    private void ShowButtons()
    {
        ShowButton(m_playButton);
        ShowButton(m_closeButton);
    }

    private void HideButtons()
    {
        HideButtonImmediate(m_closeButton);
        HideButtonImmediate(m_playButton);
    }

    private void ResetStars()
    {
        foreach (Image star in m_stars)
        {
            star.transform.localScale = Vector3.zero;
        }
    }

    private void UpdateStars()
    {
        // Get number of earned stars.
        float delay = 0;

        // Stars are looked up by the level's data name, which is resolved from the index, not by
        // the index itself.
        int levelStars = SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.GetLevelStars(SingletonMonoBehaviour<GameManager>.Instance.GetLevelDataNameByLevelIndex(m_levelNumber));

        // Animate stars.
        if (levelStars >= 1)
        {
            LeanTween.scale(m_stars[0].gameObject, Vector3.one, m_starAppearTime).setEase(m_animationTweenType);
            Fabric.EventManager.Instance.PostEvent("Play/Game/Item/DropWhenClearBelow");
        }

        if (levelStars >= 2)
        {
            delay += m_starDelayAdd;
            LeanTween.scale(m_stars[1].gameObject, Vector3.one, m_starAppearTime).setDelay(delay).setEase(m_animationTweenType);

            // Each sound is delayed to match the start of its star's tween.
            LeanTween.delayedCall(delay, delegate 
            {   
                Fabric.EventManager.Instance.PostEvent("Play/Game/Item/DropWhenClearBelow");
            });
        }
        if (levelStars >= 3)
        {
            delay += m_starDelayAdd;
            LeanTween.scale(m_stars[2].gameObject, Vector3.one, m_starAppearTime).setDelay(delay).setEase(m_animationTweenType);

            LeanTween.delayedCall(delay, delegate 
            {   
                Fabric.EventManager.Instance.PostEvent("Play/Game/Item/DropWhenClearBelow");
            });
        }
    }
}
