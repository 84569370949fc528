// Stand-in for the cloud SDK's Friends and FriendsCache service bases (of src/Ralriro/ServiceFriends*).
using System;

namespace Ralriro
{
    public class Friends : NativeObject
    {
        public enum ConnectError { ErrorUnknown, ErrorCancelled, ErrorNetwork }
        public enum IsConnectedError { ErrorUnknown, ErrorNotConnected }
        public enum GetFriendsError { ErrorUnknown, ErrorNetwork }

        public Friends(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        public void Connect(User.SocialNetwork network, Action<User.SocialNetwork, User.SocialNetworkProfile> onConnected,
            Action<User.SocialNetwork, ConnectError> onError)
        {
            throw new NotImplementedException();
        }

        public void IsConnected(User.SocialNetwork network,
            Action<User.SocialNetwork, User.SocialNetworkProfile, User.SocialNetworkProfile> onConnected,
            Action<User.SocialNetwork, User.SocialNetworkProfile, User.SocialNetworkProfile, IsConnectedError> onError)
        {
            throw new NotImplementedException();
        }

        public void GetFriends(Action<Users> onFriends, Action<GetFriendsError> onError)
        {
            throw new NotImplementedException();
        }
    }

    public class FriendsCache : NativeObject
    {
        public FriendsCache(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        public void Initialize(Action onRefreshed)
        {
            throw new NotImplementedException();
        }
    }
}
