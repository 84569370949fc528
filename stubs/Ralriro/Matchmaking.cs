// Stand-in for the cloud SDK's OfflineMatchmaker and OnlineMatchmaker service bases (of src/Ralriro/Service*Matchmaker).
using System;

namespace Ralriro
{
    public class OfflineMatchmaker : NativeObject
    {
        public enum ResultCode { OK, Error }

        public OfflineMatchmaker(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        public void SetAttributes(VariantDict attributes, Action<ResultCode> onDone)
        {
            throw new NotImplementedException();
        }

        public void GetAttributes(Action<ResultCode, VariantDict> onDone)
        {
            throw new NotImplementedException();
        }

        public void MatchUsers(string functionName, VariantDict arguments, Action<ResultCode, StringList> onDone)
        {
            throw new NotImplementedException();
        }
    }

    public class OnlineMatchmaker : NativeObject
    {
        public class Response
        {
            public Response() { }
            public Response(IntPtr cPtr, bool cMemoryOwn) { }
        }

        public OnlineMatchmaker(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        public void JoinLobby(string lobby, int timeoutSeconds, Action<Response, StringList, string> onDone)
        {
            throw new NotImplementedException();
        }

        public void LeaveLobby(string lobby, Action<Response> onDone)
        {
            throw new NotImplementedException();
        }

        public void FetchLobbies(Action<Response, StringList> onDone)
        {
            throw new NotImplementedException();
        }
    }
}
