// Stand-in for the cloud SDK's OfflineMatchmaker and OnlineMatchmaker service bases (of src/Ralriro/Service*Matchmaker).
// Attributes and lobbies are kept by account, shared by every service object as the cloud's are.
using System;
using System.Collections.Generic;

namespace Ralriro
{
    public class OfflineMatchmaker : NativeObject
    {
        public enum ResultCode { OK, Error }

        private static readonly Dictionary<string, VariantDict> s_attributes = new Dictionary<string, VariantDict>();

        public OfflineMatchmaker(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        public void SetAttributes(VariantDict attributes, Action<ResultCode> onDone)
        {
            if (!s_attributes.ContainsKey(Identity.AccountId))
            {
                s_attributes[Identity.AccountId] = new VariantDict();
            }
            foreach (KeyValuePair<string, Variant> pair in attributes)
            {
                s_attributes[Identity.AccountId][pair.Key] = pair.Value;
            }
            onDone(ResultCode.OK);
        }

        public void GetAttributes(Action<ResultCode, VariantDict> onDone)
        {
            VariantDict attributes;
            onDone(ResultCode.OK, s_attributes.TryGetValue(Identity.AccountId, out attributes) ? attributes : new VariantDict());
        }

        // The server-side match function is not run here: every other account that set attributes matches.
        public void MatchUsers(string functionName, VariantDict arguments, Action<ResultCode, StringList> onDone)
        {
            StringList accounts = new StringList(s_attributes.Keys);
            accounts.Remove(Identity.AccountId);
            onDone(ResultCode.OK, accounts);
        }
    }

    public class OnlineMatchmaker : NativeObject
    {
        public class Response
        {
            public Response() { }
            public Response(IntPtr cPtr, bool cMemoryOwn) { }
        }

        private static readonly Dictionary<string, StringList> s_lobbies = new Dictionary<string, StringList>();

        public OnlineMatchmaker(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        // Answers at once with the others waiting in the lobby and the lobby's flow, to join with Flow.Join.
        public void JoinLobby(string lobby, int timeoutSeconds, Action<Response, StringList, string> onDone)
        {
            if (!s_lobbies.ContainsKey(lobby))
            {
                s_lobbies[lobby] = new StringList();
            }
            StringList others = new StringList(s_lobbies[lobby]);
            others.Remove(Identity.AccountId);
            if (!s_lobbies[lobby].Contains(Identity.AccountId))
            {
                s_lobbies[lobby].Add(Identity.AccountId);
            }
            onDone(new Response(), others, "flow-" + lobby);
        }

        public void LeaveLobby(string lobby, Action<Response> onDone)
        {
            StringList accounts;
            if (s_lobbies.TryGetValue(lobby, out accounts) && accounts.Remove(Identity.AccountId) && accounts.Count == 0)
            {
                s_lobbies.Remove(lobby);
            }
            onDone(new Response());
        }

        public void FetchLobbies(Action<Response, StringList> onDone)
        {
            onDone(new Response(), new StringList(s_lobbies.Keys));
        }
    }
}
