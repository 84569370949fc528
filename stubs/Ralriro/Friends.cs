// Stand-in for the cloud SDK's Friends and FriendsCache service bases (of src/Ralriro/ServiceFriends*).
// Sign-in is plain: connecting always succeeds as the Facebook stand-in's user. The friends of an account
// are the other accounts that connected the same network.
using System;
using System.Collections.Generic;

namespace Ralriro
{
    public class Friends : NativeObject
    {
        public enum ConnectError { ErrorUnknown, ErrorCancelled, ErrorNetwork }
        public enum IsConnectedError { ErrorUnknown, ErrorNotConnected }
        public enum GetFriendsError { ErrorUnknown, ErrorNotConnected }

        private static readonly Dictionary<User.SocialNetwork, List<string>> s_connected = new Dictionary<User.SocialNetwork, List<string>>();

        static Friends() { UnityEngine.StandIn.Engine.OnReset += s_connected.Clear; }

        public Friends(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        public void Connect(User.SocialNetwork network, Action<User.SocialNetwork, User.SocialNetworkProfile> onConnected,
            Action<User.SocialNetwork, ConnectError> onError)
        {
            if (!s_connected.ContainsKey(network))
            {
                s_connected[network] = new List<string>();
            }
            if (!s_connected[network].Contains(Identity.AccountId))
            {
                s_connected[network].Add(Identity.AccountId);
            }
            onConnected(network, Profile(network));
        }

        public void IsConnected(User.SocialNetwork network,
            Action<User.SocialNetwork, User.SocialNetworkProfile, User.SocialNetworkProfile> onConnected,
            Action<User.SocialNetwork, User.SocialNetworkProfile, User.SocialNetworkProfile, IsConnectedError> onError)
        {
            if (Networks().Contains(network))
            {
                onConnected(network, Profile(network), Profile(network));
            }
            else
            {
                onError(network, null, null, IsConnectedError.ErrorNotConnected);
            }
        }

        public void GetFriends(Action<Users> onFriends, Action<GetFriendsError> onError)
        {
            List<User.SocialNetwork> networks = Networks();
            if (networks.Count == 0)
            {
                onError(GetFriendsError.ErrorNotConnected);
                return;
            }
            Users users = new Users();
            foreach (User.SocialNetwork network in networks)
            {
                foreach (string account in s_connected[network])
                {
                    if (account != Identity.AccountId && !users.Exists(u => u.AccountId == account))
                    {
                        User user = new User { AccountId = account };
                        user.Names[User.Type.TypeGlobal] = account;
                        users.Add(user);
                    }
                }
            }
            onFriends(users);
        }

        private static List<User.SocialNetwork> Networks()
        {
            List<User.SocialNetwork> networks = new List<User.SocialNetwork>();
            foreach (KeyValuePair<User.SocialNetwork, List<string>> entry in s_connected)
            {
                if (entry.Value.Contains(Identity.AccountId))
                {
                    networks.Add(entry.Key);
                }
            }
            return networks;
        }

        private static User.SocialNetworkProfile Profile(User.SocialNetwork network)
        {
            return new User.SocialNetworkProfile { SocialNetwork = network, Uid = FB.FakeUserId, Name = FB.FakeUserName };
        }
    }

    public class FriendsCache : NativeObject
    {
        public FriendsCache(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn) { }

        public void Initialize(Action onRefreshed)
        {
            onRefreshed();
        }
    }
}
