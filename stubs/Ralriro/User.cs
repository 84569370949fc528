// Stand-in for the cloud SDK's User and Users: plain data holders.
using System;
using System.Collections.Generic;

namespace Ralriro
{
    public class User
    {
        public enum SocialNetwork { SocialNetworkFacebook, SocialNetworkTwitter, SocialNetworkGoogle }
        public enum Type { TypeGlobal, TypeSocial }

        public class SocialNetworkProfile
        {
            public SocialNetwork SocialNetwork { get; set; }
            public string Uid { get; set; }
            public string Name { get; set; }

            public SocialNetworkProfile() { }
            public SocialNetworkProfile(IntPtr cPtr, bool cMemoryOwn) { }
        }

        public string AccountId { get; set; }
        public Dictionary<Type, string> Names { get; } = new Dictionary<Type, string>();
        public List<SocialNetworkProfile> Profiles { get; } = new List<SocialNetworkProfile>();

        public string GetAccountId() { return AccountId; }

        public string GetName(Type type)
        {
            string name;
            return Names.TryGetValue(type, out name) ? name : null;
        }

        // The first social network the user is connected with, or null.
        public SocialNetworkProfile GetLoggedInSocialNetwork()
        {
            return Profiles.Count > 0 ? Profiles[0] : null;
        }
    }

    public class Users : List<User>
    {
        public Users() { }
        public Users(IntPtr cPtr, bool cMemoryOwn) { }
    }
}
