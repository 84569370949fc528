// Stand-in for the cloud SDK's Flow (real-time data channel between players) and FlowParticipants.
using System;
using System.Collections.Generic;

namespace Ralriro
{
    public class Flow
    {
        public enum ConnectionStateType { Disconnected, Connecting, Connected }

        public class Participant
        {
            public string AccountId { get; set; }
            public ConnectionStateType ConnectionState { get; set; }
        }

        public class Response
        {
        }

        private Action<ByteList> m_onData;
        private Action<ConnectionStateType> m_onConnectionState;
        private Action<Participant> m_onParticipantState;

        public Flow(Identity identity) { }

        public void SetDataReceivedHandler(Action<ByteList> handler) { m_onData = handler; }
        public void SetConnectionStateChangedHandler(Action<ConnectionStateType> handler) { m_onConnectionState = handler; }
        public void SetParticipantStateChangedHandler(Action<Participant> handler) { m_onParticipantState = handler; }

        public void Join(string flowId, Action<Response> onDone) { throw new NotImplementedException(); }
        public void Create(StringList participants, uint validitySeconds, Action<Response, string> onDone) { throw new NotImplementedException(); }
        public FlowParticipants GetParticipants() { throw new NotImplementedException(); }
        public void SetRecipients(StringList accountIds) { throw new NotImplementedException(); }
        public void ClearRecipients() { throw new NotImplementedException(); }
        public void Send(ByteList data) { throw new NotImplementedException(); }
        public string GetFlowId() { throw new NotImplementedException(); }
        public ConnectionStateType GetConnectionState() { throw new NotImplementedException(); }
    }

    public class FlowParticipants : List<Flow.Participant>
    {
    }
}
