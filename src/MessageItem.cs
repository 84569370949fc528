/*
 * Drives one inbox row for heart messages. SetData stores the message, and UpdateView finds the
 * sending friend and starts a state machine whose first state follows the message type, showing
 * the matching button and localized text. A received heart is accepted for one life, a heart
 * request is answered with the send button, and a gift-back sends a heart to the sender. The
 * accept-heart state can move to the gift-back state through the MessageItemGoToGiftBack event.
 * Each action hides its button and shows a waiting indicator until the server replies, and
 * restores the button on failure.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessageItem : MonoBehaviour
{
    private MailboxManager.MailboxMessage m_message;

    [SerializeField]
    private AvatarSprite m_avatarSprite;

	[SerializeField]
	private Text m_name;

	[SerializeField]
	private Text m_text;

    [SerializeField]
    private Button m_buttonAccept;

    [SerializeField]
    private Button m_buttonSend;

    [SerializeField]
    private Button m_buttonGiftBack;

    [SerializeField]
    private GameObject m_waiting;

    /// <summary>
    /// Four states are built on every start, and only accept-heart has an outgoing transition.
    /// </summary>
    [SerializeField]
    private FSM m_fsm = new FSM();

    public void SetData(MailboxManager.MailboxMessage message)
    {
        m_message = message;
        UpdateView();
    }

    public void AcceptHeart()
    {
        // Hiding the button first stops a second tap from sending another accept while the request
        // runs.
        m_buttonAccept.gameObject.SetActive(false);
        m_waiting.SetActive(true);

        GameClient.Instance.AcceptMessage("" + m_message.messageId, (status, data) =>
		{
            if (status == GameRequestError.None)
            {
                // Success grants one life locally and reports analytics and the sendlife
                // achievement.
                Inventory.Instance.AddLives(1);
                GameAnalytics.SocialNetworkRequestAccepted(m_message.senderId, "send_heart");
                GameAnalytics.InventoryGain(GameConfig.ItemTypes.Hearts.ToString(), string.Empty, 0, 1, 0, "gift");

                AchievementManager.Instance.ReportUnlocked("sendlife");

                // Offers a gift back only if no heart has already been sent to this friend and the
                // inbox holds no heart request from them. Otherwise the accept button simply stays
                // hidden.
                if (MailboxManager.Instance.GetSentMessageByReceiverIdAndType(m_message.senderId,
                        "SEND_HEART") == null
                    && MailboxManager.Instance.GetInboxMessageBySenderId(m_message.senderId,
                        "REQUEST_HEART") == null)
                {
                    m_fsm.ProcessEvent(Events.MessageItemGoToGiftBack);
                }
            }
            else
            {
                if (m_buttonAccept != null)
                {
                    m_buttonAccept.gameObject.SetActive(true);
                }
            }

            if (m_waiting != null)
            {
                m_waiting.SetActive(false);
            }
		});
    }

    public void AcceptHeartRequest()
    {
        m_buttonSend.gameObject.SetActive(false);
        m_waiting.SetActive(true);

        // Accepting a heart request only acknowledges the message and logs analytics. The send
        // button stays hidden after success.
        GameClient.Instance.AcceptMessage("" + m_message.messageId, (status, data) =>
        {
            if (status == GameRequestError.None)
            {
                GameAnalytics.SocialNetworkRequestAccepted(m_message.senderId, "ask_heart");
            }
            else
            {
                if (m_buttonSend != null)
                {
                    m_buttonSend.gameObject.SetActive(true);
                }
            }
            if (m_waiting != null)
            {
                m_waiting.SetActive(false);
            }
        });
    }

    public void GiftBackHeart()
    {
        m_buttonGiftBack.gameObject.SetActive(false);
        m_waiting.SetActive(true);

        // user send life as gift back
        GameClient.Instance.MessageFriend(m_message.senderId, "SEND_HEART", 1, string.Empty,
            (status, data) =>
            {
                // On success, also sends a Facebook request to the friend, logs the send as coming
                // from the inbox and reports the sendlife achievement.
                if (status == GameRequestError.None)
                {
                    PopupMessages.SendFacebookRequest(new[] { m_message.senderId }, PopupMessages.FacebookRequestType.SendHearts);
                    GameAnalytics.SocialNetworkRequestSent(new[] { m_message.senderId }, "send_heart", true, "inbox");
                    AchievementManager.Instance.ReportUnlocked("sendlife");
                }
                else
                {
                    // On failure the gift-back button returns so the player can retry. The check
                    // guards against a row that may already be gone.
                    if (m_buttonGiftBack != null)
                    {
                        m_buttonGiftBack.gameObject.SetActive(true);
                    }
                }
                if (m_waiting != null)
                {
                    m_waiting.SetActive(false);
                }
            });
    }

    private void UpdateView()
    {
        if (m_message == null)
        {
            return;
        }

        if (SocialFriends.Instance.AllFriends == null)
        {
            return;
        }

        SocialFriend friend = SocialFriends.Instance.AllFriends.Find((SocialFriend f) =>
            {
                return f.SocialId.Equals(m_message.senderId);
            });

        if (friend == null)
        {
            return;
        }

        // Restarting the FSM rebuilds every state, so a row re-bound through SetData shows the
        // state for its new message type.
        m_fsm.Start(BuildFSM(), gameObject);

        // Shows only the first word of the friend's name, so "Ann Lee" becomes "Ann".
        m_name.text = friend.Name.Split(' ')[0];
        m_avatarSprite.SetSocialFriend(friend);
    }

    private FSM.State BuildFSM()
    {
        FSM.State stateAcceptHeart = new FSM.State
        {
            fsm = m_fsm,
            name = "stateAcceptHeart",
            onEnter = this.OnEnterAcceptHeart
        };

        FSM.State stateSendHeart = new FSM.State
        {
            fsm = m_fsm,
            name = "stateSendHeart",
            onEnter = this.OnEnterSendHeart
        };

        FSM.State stateGiftBack = new FSM.State
        {
            fsm = m_fsm,
            name = "stateGiftBack",
            onEnter = this.OnEnterGiftBackHeart
        };

        FSM.State stateUnknown = new FSM.State
        {
            fsm = m_fsm,
            name = "stateUnknown",
            onEnter = this.OnEnterUnknown
        };

        // The gift-back transition fires only on MessageItemGoToGiftBack, which AcceptHeart
        // raises.
        stateAcceptHeart.AddTransition(new FSM.Transition
        {
            to = stateGiftBack,
            processEvent =
                (eventId) =>
                {
                    return eventId == Events.MessageItemGoToGiftBack;
                },
        });

        // Types other than "SEND_HEART" and "REQUEST_HEART" land in the unknown state, which shows
        // no buttons.
        switch (m_message.messageType)
        {
            case "SEND_HEART":
                return stateAcceptHeart;

            case "REQUEST_HEART":
                return stateSendHeart;

            default:
                return stateUnknown;
        }
    }

    private void OnEnterAcceptHeart(FSM.State state)
    {
        HideAllButtons();
        // Each enter handler hides everything first, then shows one button and sets the
        // description from Localizer.
        m_buttonAccept.gameObject.SetActive(true);
        m_text.text = Localizer.Instance.Resolve("TID_INBOX_DESCR_ACCEPT_HEART").translation;
    }

    private void OnEnterSendHeart(FSM.State state)
    {
        HideAllButtons();
        m_buttonSend.gameObject.SetActive(true);
        m_text.text = Localizer.Instance.Resolve("TID_INBOX_DESCR_SEND_HEART").translation;
    }

    private void OnEnterGiftBackHeart(FSM.State state)
    {
        HideAllButtons();
        m_buttonGiftBack.gameObject.SetActive(true);
        m_text.text = Localizer.Instance.Resolve("TID_INBOX_DESCR_GIFT_BACK").translation;
    }

    private void OnEnterUnknown(FSM.State state)
    {
        HideAllButtons();
    }

    private void HideAllButtons()
    {
        // Acts only when all four references are set.
        if (m_buttonAccept != null &&
            m_buttonSend != null &&
            m_buttonGiftBack != null &&
            m_waiting != null)
        {
            m_buttonAccept.gameObject.SetActive(false);
            m_buttonSend.gameObject.SetActive(false);
            m_buttonGiftBack.gameObject.SetActive(false);
            m_waiting.SetActive(false);
        }
    }
}
