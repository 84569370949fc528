// Stand-in for the cloud SDK's Messaging service base (of src/Ralriro/ServiceMessaging), its message types,
// and the Mailbox service the SDK sample screen uses.
using System;
using System.Collections.Generic;

namespace Ralriro
{
    public class Messaging : NativeObject
    {
        public enum ErrorCode { ErrorUnknown, ErrorNetwork }

        public Messaging(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }
    }

    public class Message
    {
        internal string m_id;
        internal string m_content;

        public Message(IntPtr cPtr, bool cMemoryOwn) { }
        internal Message(string id, string content) { m_id = id; m_content = content; }

        public string GetId() { return m_id; }
        public string GetContent() { return m_content; }
    }

    public class Messages : List<Message>
    {
        public Messages() { }
        public Messages(IntPtr cPtr, bool cMemoryOwn) { }
    }

    public class ActorHandle
    {
        public ActorHandle(IntPtr cPtr, bool cMemoryOwn) { }
    }

    public class ActorInfo
    {
        public ActorInfo(IntPtr cPtr, bool cMemoryOwn) { }
    }

    public class MessagingFetchResponses
    {
        public MessagingFetchResponses(IntPtr cPtr, bool cMemoryOwn) { }
    }

    public class Mailbox
    {
        public enum ErrorCode { ErrorUnknown, ErrorNetwork }
        public enum StateType { Idle, Syncing, Monitoring }
    }

    // Inboxes are kept by account, shared by every mailbox as the cloud's are. Sync copies this account's inbox;
    // while monitoring, a message sent to this account arrives at once. An empty recipient means this account.
    public class ServiceMailbox : Mailbox
    {
        private static readonly Dictionary<string, Messages> s_inboxes = new Dictionary<string, Messages>();
        private static readonly List<ServiceMailbox> s_monitoring = new List<ServiceMailbox>();
        private static int s_lastId;

        private Action<Messages> m_onReceived;
        private Messages m_messages = new Messages();
        private string m_accountId;

        public ServiceMailbox() { }

        public void SetMessagesReceivedCallback(Action<Messages> onReceived) { m_onReceived = onReceived; }

        public void Sync()
        {
            m_messages = new Messages();
            m_messages.AddRange(Inbox(Identity.AccountId));
            Receive(m_messages);
        }

        public void StartMonitoring()
        {
            m_accountId = Identity.AccountId;
            s_monitoring.Add(this);
        }

        public void StopMonitoring() { s_monitoring.Remove(this); }

        public Messages GetMessages() { return m_messages; }

        public void Send(string accountId, string content, Action onSent, Action<ErrorCode> onError)
        {
            string to = string.IsNullOrEmpty(accountId) ? Identity.AccountId : accountId;
            Message message = new Message((++s_lastId).ToString(), content);
            Inbox(to).Add(message);
            foreach (ServiceMailbox mailbox in s_monitoring.ToArray())
            {
                if (mailbox.m_accountId == to)
                {
                    mailbox.m_messages.Add(message);
                    mailbox.Receive(new Messages { message });
                }
            }
            onSent();
        }

        private void Receive(Messages messages)
        {
            if (m_onReceived != null)
            {
                m_onReceived(messages);
            }
        }

        private static Messages Inbox(string accountId)
        {
            if (!s_inboxes.ContainsKey(accountId))
            {
                s_inboxes[accountId] = new Messages();
            }
            return s_inboxes[accountId];
        }
    }
}
