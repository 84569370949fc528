/*
 * Drives one inbox row for a brag message. SetData stores the message, and UpdateView finds the
 * sending friend, starts a state machine whose state follows the message type, and fills in name,
 * text and avatar. Accepting needs at least one life; otherwise an out-of-hearts popup is opened
 * whose first callback retries the accept. A successful accept closes the messages popup, opens
 * the level brief for the bragged level and calls GameManager.AcceptBrag half a second later.
 * Declining deletes the message on the server. Server callbacks restore the buttons on failure,
 * checking references that may have been destroyed meanwhile.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageBragItem : MonoBehaviour
{
    private MailboxManager.MailboxMessage m_message;

    [SerializeField]
    private AvatarSprite m_avatarSprite;

	[SerializeField]
	private Text m_name;

	[SerializeField]
	private Text m_text;

    [SerializeField]
    private Button m_buttonAcceptBrag;

    [SerializeField]
    private Button m_buttonDeclineBrag;

    [SerializeField]
    private GameObject m_waiting;

    /// <summary>
    /// State machine that sets the button layout. It is started again each time UpdateView finds
    /// the sender.
    /// </summary>
    [SerializeField]
    private FSM m_fsm = new FSM();

    public void SetData(MailboxManager.MailboxMessage message)
    {
        m_message = message;
        UpdateView();
    }

    private void StartBragChallenge()
    {
        // The buttons are hidden before anything else, so the row cannot be accepted twice while a
        // request is pending.
        m_buttonAcceptBrag.gameObject.SetActive(false);
        m_buttonDeclineBrag.gameObject.SetActive(false);

        // user start mission challenging brag mission 
		if (SocialFriends.Instance.CurrentSocialNetwork == SocialEnums.Network.Dummy)
        {
            // This path skips the server accept and goes straight to the level brief.
            PopupManager.Instance.ShowOverlayCurtain(false);
            PopupManager.Instance.GetPopup<PopupMessages>().Close(delegate
            {                
                GameManager.Instance.SetCurrentBrag(m_message);
                int index = GameManager.Instance.GetLevelIndexByLevelDataName(m_message.level);
                PopupManager.Instance.GetPopup<PopupLevelBrief>().UpdateModel(index);
                PopupManager.Instance.GetPopup<PopupLevelBrief>().Open(null);

                // AcceptBrag runs 0.5 seconds after the brief is opened, in both the Dummy path
                // and the server path.
                LeanTween.delayedCall(0.5f, delegate
                {
                    GameManager.Instance.AcceptBrag(m_message);
                });
            });
            return;
        }

        PopupManager.Instance.ShowPleaseWaitOverlay();

        // The message id is turned into a string by concatenating it with an empty string. On
        // success the same popup sequence runs as in the Dummy path, plus an analytics event.
        GameClient.Instance.AcceptMessage("" + m_message.messageId, (status, data) =>
        {
            if (status == GameRequestError.None)
            {
                PopupManager.Instance.ShowOverlayCurtain(false);
                PopupManager.Instance.GetPopup<PopupMessages>().Close(delegate
                {
                    GameManager.Instance.SetCurrentBrag(m_message);
                    int index = GameManager.Instance.GetLevelIndexByLevelDataName(m_message.level);
                    PopupManager.Instance.GetPopup<PopupLevelBrief>().UpdateModel(index);
                    PopupManager.Instance.GetPopup<PopupLevelBrief>().Open(null);
                    GameAnalytics.SocialNetworkRequestAccepted(m_message.senderId, "brag");

                    LeanTween.delayedCall(0.5f, delegate
                    {
                        GameManager.Instance.AcceptBrag(m_message);
                    });
                });
            }
            else
            {
                // On failure both buttons come back. The check guards against a row destroyed
                // while the request was pending.
                if (m_buttonAcceptBrag != null && m_buttonDeclineBrag != null)
                {
                    m_buttonAcceptBrag.gameObject.SetActive(true);
                    m_buttonDeclineBrag.gameObject.SetActive(true);
                }
            }
            // The please-wait overlay is hidden after both success and failure.
            PopupManager.Instance.HidePleaseWaitOverlay();
        });
    }

    public void AcceptBrag()
    {
        // With no lives, the out-of-hearts popup opens. Its first callback retries the brag and
        // its second shows popup notifications.
        if (Inventory.Instance.LivesCount > 0)
        {
            StartBragChallenge();
        }
        else
        {
            PopupManager.Instance.GetPopup<PopupOutOfHearts>().UpdateMode(PopupOutOfHearts.Mode.OutOfHearts);
            PopupManager.Instance.GetPopup<PopupOutOfHearts>().UpdateModel(delegate
                {
                    StartBragChallenge();
                },
                delegate
                {
                    PopupManager.ShowPopupNotifications(null);
                });
            PopupManager.Instance.GetPopup<PopupOutOfHearts>().Open(null);
        }
    }

    public void DeclineBrag()
    {
        // The waiting indicator replaces the buttons until the delete request returns.
        m_waiting.SetActive(true);
        m_buttonAcceptBrag.gameObject.SetActive(false);
        m_buttonDeclineBrag.gameObject.SetActive(false);

        GameClient.Instance.DeleteMessage("" + m_message.messageId, (status, data) =>
        {
            if (status != GameRequestError.None)
            {
                if (m_buttonAcceptBrag != null && m_buttonDeclineBrag != null)
                {
                    m_buttonAcceptBrag.gameObject.SetActive(true);
                    m_buttonDeclineBrag.gameObject.SetActive(true);
                }
            }           
            // On success the buttons stay hidden and only the indicator is cleared.
            if (m_waiting != null)
            {
                m_waiting.SetActive(false);
            }
		});
    }

    private void UpdateView()
    {
        // Any early return here leaves the FSM unstarted and the row's buttons as they were.
        if (m_message == null) { return; }
		if (SocialFriends.Instance.AllFriends == null) { return; }

        SocialFriend friend = SocialFriends.Instance.AllFriends.Find((SocialFriend f) =>
            {
                return f.SocialId.Equals(m_message.senderId);
            });
		if (friend == null) { return; }

        m_fsm.Start(BuildFSM(), gameObject);

		// Shows only the first word of the friend's name, so "Ann Lee" becomes "Ann".
		m_name.text = friend.Name.Split(' ')[0];
        // The level index is zero-based, so +1 gives the displayed number: index 0 shows as level
        // 1.
        m_text.text = string.Format(Localizer.Instance.Resolve("TID_INBOX_DESCR_BRAG").translation, 
			(GameManager.Instance.GetLevelIndexByLevelDataName(m_message.level)+1).ToString());

		m_avatarSprite.SetSocialFriend(friend);
    }

    private FSM.State BuildFSM()
    {
        FSM.State stateAcceptBrag = new FSM.State
        {
            fsm = m_fsm,
            name = "stateAcceptBrag",
            onEnter = this.OnEnterAcceptBrag
        };

        FSM.State stateUnknown = new FSM.State
        {
            fsm = m_fsm,
            name = "stateUnknown",
            onEnter = this.OnEnterUnknown
        };

        // Only "LEVEL_BRAGGING" gets the accept and decline buttons. Any other type hides them
        // all.
        switch (m_message.messageType)
        {
            case "LEVEL_BRAGGING":
                return stateAcceptBrag;

            default:
                return stateUnknown;
        }
    }

    private void OnEnterAcceptBrag(FSM.State state)
    {
        HideAllButtons();

        if (m_buttonAcceptBrag != null && 
            m_buttonDeclineBrag != null)
        {
            m_buttonAcceptBrag.gameObject.SetActive(true);
            m_buttonDeclineBrag.gameObject.SetActive(true);
        }
    }

    private void OnEnterUnknown(FSM.State state)
    {
        HideAllButtons();
    }

    private void HideAllButtons()
    {
        // Does nothing unless all three references are set.
        if (m_buttonAcceptBrag != null && 
            m_buttonDeclineBrag != null && 
            m_waiting != null)
        {
			m_buttonAcceptBrag.gameObject.SetActive(false);
			m_buttonDeclineBrag.gameObject.SetActive(false);
			m_waiting.SetActive(false);
        }
    }
}
