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

        public string GetId() { return m_id; }
        public string GetContent() { return m_content; }
    }

    public class Messages : List<Message>
    {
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

    public class ServiceMailbox : Mailbox
    {
        private Action<Messages> m_onReceived;

        public ServiceMailbox() { }

        public void SetMessagesReceivedCallback(Action<Messages> onReceived) { m_onReceived = onReceived; }

        public void Sync() { throw new NotImplementedException(); }
        public void StartMonitoring() { throw new NotImplementedException(); }
        public void StopMonitoring() { throw new NotImplementedException(); }
        public Messages GetMessages() { throw new NotImplementedException(); }

        public void Send(string accountId, string content, Action onSent, Action<ErrorCode> onError)
        {
            throw new NotImplementedException();
        }
    }
}
