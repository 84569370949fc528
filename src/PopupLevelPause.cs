/*
 * Runs the in-level pause popup. A caller first supplies the level number and three callbacks:
 * continue, give up, and opened. UpdateView refreshes both mute buttons, fills the challenge icon,
 * text and title, and shows the music buttons only when the game config has at least one playlist
 * URL. Continue, including the back key, closes with the continue callback. Give up closes with
 * its own callback and a false argument. The opened callback fires once the open animation
 * finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupLevelPause : PopupBase 
{
    [SerializeField]
    private Text                            m_titleText             = null;

    [SerializeField]
    private LevelExpiresCountdown           m_containerLevelExpires = null;

    [SerializeField]
    private Text                            m_challengeText         = null;

    [SerializeField]
    private Image                           m_challengeIcon         = null;

    [SerializeField]
    private Button                          m_buttonMute            = null;
    [SerializeField]
    private Button                          m_buttonMuteSfx         = null;

    [SerializeField]
    private GameObject                      m_musicButtonsContainer = null;

    private int                             m_levelNumber           = 0;

    private System.Action                   m_onContinue            = null;
    private System.Action                   m_onGiveUp              = null;
    /// <summary>
    /// Optional. It is run only when it is non-null, at the moment the popup reaches its opened
    /// state.
    /// </summary>
    private System.Action                   m_onOpened              = null;

    public void UpdateModel(int levelNumber, System.Action onContinue, System.Action onGiveUp, System.Action onOpened)
    {
        m_levelNumber = levelNumber;

        m_onContinue = onContinue;
        m_onGiveUp = onGiveUp;
        m_onOpened = onOpened;
    }

    public void OnContinue()
    {
        Close( m_onContinue );
    }

    public void OnGiveUp()
    {
        Close( m_onGiveUp, false );
    }

    public override void OnBackButtonPress()
    {
        OnContinue();
    }

    protected override void UpdateView()
    {
        // Both mute buttons carry a MuteButton component, and its state is refreshed every time
        // the view updates.
        m_buttonMute.GetComponent<MuteButton>().Refresh();
        m_buttonMuteSfx.GetComponent<MuteButton>().Refresh();

        PopupUtils.SetChallengeIcon(m_challengeIcon, m_levelNumber);
        PopupUtils.SetChallengeText(m_challengeText, m_levelNumber);

        UpdateTitle();

        // The music controls are hidden entirely when no playlist URL is configured.
        m_musicButtonsContainer.SetActive(SingletonMonoBehaviour<GameConfig, SingletonPolicyDontDestroy>.Instance.HasAtLeastOnePlaylistURL);
    }

    private void UpdateTitle()
    {
        int levelsBranchIndex = SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelsBranchIndex;

        // Level number title label.
        m_titleText.gameObject.SetActive(levelsBranchIndex == 0);
        
        // Level expires container.
        m_containerLevelExpires.gameObject.SetActive(levelsBranchIndex == 1);
        
        // Same rule as the other level popups. Branch 0 shows the one-based level number. Anything
        // else updates the countdown, which is visible only on branch 1.
        if (levelsBranchIndex == 0)
        {
            m_titleText.text = (m_levelNumber + 1).ToString();
        }
        else
        {
            m_containerLevelExpires.UpdateModel(m_levelNumber);
        }
    }

    protected override void OnEnterOpening(FSM.State state)
	{
		base.OnEnterOpening(state);

        // If special level, update levelexpires container.
        if (SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelsBranchIndex == 1)
        {
            // The countdown is started only on the branch where its container is visible.
            m_containerLevelExpires.StartCountdown();
        }
	}

    protected override void OnEnterOpened(FSM.State state)
    {
        base.OnEnterOpened(state);

        // The opened callback can be null, hence the check before it is run.
        if (m_onOpened != null)
        {
            m_onOpened();
        }
    }
}
