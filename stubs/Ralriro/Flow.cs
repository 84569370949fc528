// Stand-in for the cloud SDK's Flow (real-time data channel between players) and FlowParticipants.
// Flows are kept by id in memory; joining an unknown id opens it. Data goes at once to the other joined
// participants (only to the recipients, when some are set).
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

        private static readonly Dictionary<string, List<Flow>> s_joined = new Dictionary<string, List<Flow>>();
        private static readonly Dictionary<string, StringList> s_invited = new Dictionary<string, StringList>();
        private static int s_lastId;

        private Action<ByteList> m_onData;
        private Action<ConnectionStateType> m_onConnectionState;
        private Action<Participant> m_onParticipantState;
        private readonly string m_accountId = Identity.AccountId;
        private readonly StringList m_recipients = new StringList();
        private string m_flowId;
        private ConnectionStateType m_state;

        public Flow(Identity identity) { }

        public void SetDataReceivedHandler(Action<ByteList> handler) { m_onData = handler; }
        public void SetConnectionStateChangedHandler(Action<ConnectionStateType> handler) { m_onConnectionState = handler; }
        public void SetParticipantStateChangedHandler(Action<Participant> handler) { m_onParticipantState = handler; }

        public void Join(string flowId, Action<Response> onDone)
        {
            Enter(flowId);
            onDone(new Response());
        }

        public void Create(StringList participants, uint validitySeconds, Action<Response, string> onDone)
        {
            string flowId = "flow-" + (++s_lastId);
            s_invited[flowId] = participants;
            Enter(flowId);
            onDone(new Response(), flowId);
        }

        public FlowParticipants GetParticipants()
        {
            FlowParticipants participants = new FlowParticipants();
            foreach (Flow flow in s_joined[m_flowId])
            {
                participants.Add(new Participant { AccountId = flow.m_accountId, ConnectionState = ConnectionStateType.Connected });
            }
            StringList invited;
            if (s_invited.TryGetValue(m_flowId, out invited))
            {
                foreach (string account in invited)
                {
                    if (!participants.Exists(p => p.AccountId == account))
                    {
                        participants.Add(new Participant { AccountId = account, ConnectionState = ConnectionStateType.Disconnected });
                    }
                }
            }
            return participants;
        }

        public void SetRecipients(StringList accountIds)
        {
            m_recipients.Clear();
            m_recipients.AddRange(accountIds);
        }

        public void ClearRecipients() { m_recipients.Clear(); }

        public void Send(ByteList data)
        {
            foreach (Flow flow in s_joined[m_flowId].ToArray())
            {
                if (flow != this && (m_recipients.Count == 0 || m_recipients.Contains(flow.m_accountId)) && flow.m_onData != null)
                {
                    flow.m_onData(new ByteList(data.ToArray()));
                }
            }
        }

        public string GetFlowId() { return m_flowId; }
        public ConnectionStateType GetConnectionState() { return m_state; }

        private void Enter(string flowId)
        {
            m_flowId = flowId;
            if (!s_joined.ContainsKey(flowId))
            {
                s_joined[flowId] = new List<Flow>();
            }
            Participant me = new Participant { AccountId = m_accountId, ConnectionState = ConnectionStateType.Connected };
            foreach (Flow flow in s_joined[flowId])
            {
                if (flow.m_onParticipantState != null)
                {
                    flow.m_onParticipantState(me);
                }
            }
            s_joined[flowId].Add(this);
            m_state = ConnectionStateType.Connected;
            if (m_onConnectionState != null)
            {
                m_onConnectionState(m_state);
            }
        }
    }

    public class FlowParticipants : List<Flow.Participant>
    {
    }
}
