/*
 * Keeps the player's inbox and sent mail as local MailboxMessage copies of server messages. Every
 * player status or messages status update from GameClient clears both lists, refills them and
 * raises Events.MailboxRefreshed. Lookups search the lists by sender or receiver plus message
 * type, and pressing G adds a fixed batch of sample messages to the inbox.
 */
using System;
using System.Collections.Generic;
using srv;
using UnityEngine;
using PowerUpDefinitions = System.Collections.Generic.Dictionary<string, int>;

public class MailboxManager : SingletonMonoBehaviour<MailboxManager, SingletonPolicyDontDestroy>
{
	public const string MESSAGE_TYPE_SEND_HEART = "SEND_HEART";
	public const string MESSAGE_TYPE_REQUEST_HEART = "REQUEST_HEART";
	public const string MESSAGE_TYPE_LEVEL_BRAGGING = "LEVEL_BRAGGING";

	/// <summary>
	/// A field-for-field copy of a server message, made by MessageToMailboxMessage; level and score
	/// are set on the LEVEL_BRAGGING sample messages.
	/// </summary>
	public class MailboxMessage
	{
        public long messageId;
        public string senderId;
        public string receiverId;
        public string idType;
        public string messageType;
        public int amount;
        public string level;
        public int score;
        public DateTime lastUpdateDate;
	}

	private List<MailboxMessage> m_inbox = new List<MailboxMessage>();
	private List<MailboxMessage> m_sent = new List<MailboxMessage>();

	/// <summary>
	/// Returns the live lists, not copies, so a caller holding one sees it cleared and refilled on
	/// each refresh.
	/// </summary>
	public List<MailboxMessage> Inbox { get { return m_inbox; } }
	public List<MailboxMessage> Sent { get { return m_sent; } }

	private void Update()
	{
		// GetKeyUp is true only in the frame the key is released, so each press adds one batch.
		if (Input.GetKeyUp(KeyCode.G))
		{
			GenerateDummyMessages();
		}
	}

	/// <summary>
	/// Appends ten messages to the inbox without clearing it: five SEND_HEART and five
	/// LEVEL_BRAGGING from senders "2" to "6", all with messageId 12345. Repeated presses add
	/// duplicates.
	/// </summary>
	public void GenerateDummyMessages()
	{
		var sendHeartType = MESSAGE_TYPE_SEND_HEART;

		m_inbox.Add(new MailboxMessage() { messageId = 12345, senderId = "2", receiverId = "1", idType = "FACEBOOK", messageType = sendHeartType, amount = 1, lastUpdateDate = DateTime.Now });
		m_inbox.Add(new MailboxMessage() { messageId = 12345, senderId = "3", receiverId = "1", idType = "FACEBOOK", messageType = sendHeartType, amount = 1, lastUpdateDate = DateTime.Now });
		m_inbox.Add(new MailboxMessage() { messageId = 12345, senderId = "4", receiverId = "1", idType = "FACEBOOK", messageType = sendHeartType, amount = 1, lastUpdateDate = DateTime.Now });
		m_inbox.Add(new MailboxMessage() { messageId = 12345, senderId = "5", receiverId = "1", idType = "FACEBOOK", messageType = sendHeartType, amount = 1, lastUpdateDate = DateTime.Now });
		m_inbox.Add(new MailboxMessage() { messageId = 12345, senderId = "6", receiverId = "1", idType = "FACEBOOK", messageType = sendHeartType, amount = 1, lastUpdateDate = DateTime.Now });

		var beatLevelType = MESSAGE_TYPE_LEVEL_BRAGGING;

		m_inbox.Add(new MailboxMessage() { messageId = 12345, senderId = "2", receiverId = "1", idType = "FACEBOOK", messageType = beatLevelType, amount = 1, lastUpdateDate = DateTime.Now, level = "LevelData109", score = 1000 });
		m_inbox.Add(new MailboxMessage() { messageId = 12345, senderId = "3", receiverId = "1", idType = "FACEBOOK", messageType = beatLevelType, amount = 1, lastUpdateDate = DateTime.Now, level = "LevelData109", score = 1000 });
		m_inbox.Add(new MailboxMessage() { messageId = 12345, senderId = "4", receiverId = "1", idType = "FACEBOOK", messageType = beatLevelType, amount = 1, lastUpdateDate = DateTime.Now, level = "LevelData109", score = 1000 });
		m_inbox.Add(new MailboxMessage() { messageId = 12345, senderId = "5", receiverId = "1", idType = "FACEBOOK", messageType = beatLevelType, amount = 1, lastUpdateDate = DateTime.Now, level = "LevelData109", score = 1000 });
		m_inbox.Add(new MailboxMessage() { messageId = 12345, senderId = "6", receiverId = "1", idType = "FACEBOOK", messageType = beatLevelType, amount = 1, lastUpdateDate = DateTime.Now, level = "LevelData109", score = 1000 });

		EventManager.SendSimpleEvent(Events.MailboxRefreshed);
	}

  public void RemoveDummyMessages()
  {
    // Clears the whole inbox, server messages included, while sent messages are kept.
    m_inbox.Clear();
    EventManager.SendSimpleEvent(Events.MailboxRefreshed);
  }

  public MailboxMessage GetSentMessageByReceiverIdAndType(string receiverId, string messageType)
  {
    // Returns the first match in list order, or null when no message matches both receiver and
    // type.
    return m_sent.Find(x => x.receiverId == receiverId  && x.messageType == messageType);
  }

  public MailboxMessage GetInboxMessageBySenderId(string senderId, string messageType)
  {
    return m_inbox.Find(x => x.senderId == senderId  && x.messageType == messageType);
  }

  protected override void Awake()
  {
    base.Awake();

    // Handlers added here are removed in OnDestroy, so later GameClient updates do not reach a
    // destroyed manager.
    GameClient.OnPlayerStatusUpdate += OnPlayerStatusUpdate;
    GameClient.OnMessagesStatusUpdate += OnMessagesStatusUpdate;
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();

    GameClient.OnPlayerStatusUpdate -= OnPlayerStatusUpdate;
    GameClient.OnMessagesStatusUpdate -= OnMessagesStatusUpdate;
  }

  private void OnPlayerStatusUpdate(PlayerStatusResponse response)
  {
    RefreshMailbox(response.messages);
  }

  private void OnMessagesStatusUpdate(Messages response)
  {
    RefreshMailbox(response);
  }

  private void RefreshMailbox(Messages data)
  {
    // Both lists are emptied before filling, so a null Messages leaves an empty mailbox and the
    // refreshed event is still sent.
    m_inbox.Clear();
    m_sent.Clear();

    if (data != null)
    {
      foreach (Message msg in data.inbox)
      {
        m_inbox.Add(MessageToMailboxMessage(msg));
      }

      foreach (Message msg in data.sent)
      {
        m_sent.Add(MessageToMailboxMessage(msg));
      }
    }
    EventManager.SendSimpleEvent(Events.MailboxRefreshed);
  }

  private MailboxMessage MessageToMailboxMessage(srv.Message message)
  {
    MailboxMessage m = new MailboxMessage();

    m.messageId = message.messageId;
    m.senderId = message.senderId;
    m.receiverId = message.receiverId;
    m.idType = message.idType;
    m.messageType = message.messageType;
    m.amount = message.amount;
    m.level = message.level;
    m.score = message.score;
    m.lastUpdateDate = message.lastUpdateDate;

    return m;
  }
}
