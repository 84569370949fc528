/*
 * Runs the failed-level popup: a caller stores the level number and two callbacks with
 * UpdateModel, and UpdateView later fills the challenge icon, challenge text and title from that
 * number and plays the failure sound. The title depends on the current levels branch, so the same
 * branch check appears when the title is drawn and when opening starts the countdown. The restart
 * and done buttons and the back key route to the stored callbacks. Closing this popup also closes
 * the leaderboard and character challenge popups.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupLevelFailed : PopupBase 
{
    [SerializeField]
    private Text                        	m_titleText                 = null;

    [SerializeField]
    private LevelExpiresCountdown       	m_containerLevelExpires     = null;

    [SerializeField]
    private Image                       	m_challengeIcon             = null;

    [SerializeField]	
    private Text                        	m_challengeText             = null;

    private int                         	m_levelNumber               = 0;

    /// <summary>
    /// Both callbacks may be null. OnRestart checks for null before a direct call, but still passes
    /// a null callback on to Close.
    /// </summary>
    private System.Action               	m_onRestart                 = null;
    private System.Action               	m_onDone                    = null;

    public void UpdateModel(int levelNumber, System.Action onRestart, System.Action onDone)
    {
        m_levelNumber = levelNumber;

        m_onRestart = onRestart;
        m_onDone = onDone;
    }

    protected override void UpdateView()
    {
        base.UpdateView();

        PopupUtils.SetChallengeIcon(m_challengeIcon, m_levelNumber);
        PopupUtils.SetChallengeText(m_challengeText, m_levelNumber);

        Fabric.EventManager.Instance.PostEvent("Play/Game/Popups/LevelFailed");

        UpdateTitle();
    }

    private void UpdateTitle()
    {
        // Branch 0 shows a plain level number. Branch 1 shows the expiry countdown. Any other
        // value hides both, yet still falls to the else branch below.
        int levelsBranchIndex = SingletonMonoBehaviour<GameManager>.Instance.CurrentLevelsBranchIndex;

        // Level number title label.
        m_titleText.gameObject.SetActive(levelsBranchIndex == 0);
        
        // Level expires container.
        m_containerLevelExpires.gameObject.SetActive(levelsBranchIndex == 1);
        
        if (levelsBranchIndex == 0)
        {
            // The stored number is zero-based, so level index 4 is shown as "5".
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
            m_containerLevelExpires.StartCountdown();
        }
	}

	protected override void OnEnterClosing(FSM.State state)
	{
		base.OnEnterClosing(state);

		// These are the companion popups opened alongside the level popups, so they are dismissed
		// together with this one.
		SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupLeaderboard>().Close();
        SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupCharacterChallenge>().Close();
    }

	public void OnRestart()
	{
		int lives = SingletonMonoBehaviour<Inventory, SingletonPolicyDontDestroy>.Instance.LivesCount;

		// With lives left, the callback runs right away and the popup closes with no callback.
		// With zero lives, or no callback, the callback is handed to Close instead.
		if (m_onRestart != null && lives > 0)
		{
			m_onRestart();
			Close();
		}
		else
		{
			Close(m_onRestart);
		}
	}

	public void OnDone()
	{
        // The false argument is passed through to the base class Close along with the callback.
        Close(m_onDone, false);
	}
	
	public override void OnBackButtonPress()
	{
		OnDone();
	}
}
