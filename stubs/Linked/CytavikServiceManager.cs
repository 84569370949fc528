// Stand-in for the cloud SDK samples' CytavikServiceManager, the service factory of the SDK test screens
// (src/*Tutorial.cs, OnlineMatchmaker.cs). Linked into the game's assembly like Hatch: it builds src/Ralriro wrappers.
// Identity and leaderboard are the app's own (Hatch's); the other services are new on each call.
using Ralriro;

public static class CytavikServiceManager
{
    public static ServiceIdentity GetServiceIdentity()
    {
        return Hatch.ServiceIdentity;
    }

    public static ServiceLeaderboard GetServiceLeaderboard()
    {
        return Hatch.ServiceLeaderboard;
    }

    public static ServiceFriends GetServiceFriends(SocialNetworks socialNetworks)
    {
        return new ServiceFriends(Hatch.NewHandle(), true);
    }

    public static ServiceFriendsCache GetServiceFriendsCache(ServiceFriends friends)
    {
        return new ServiceFriendsCache(Hatch.NewHandle(), true);
    }

    public static ServiceMailbox GetServiceMailbox()
    {
        return new ServiceMailbox();
    }

    public static ServiceOfflineMatchmaker GetServiceOfflineMatchmaker()
    {
        return new ServiceOfflineMatchmaker(Hatch.NewHandle(), true);
    }

    public static ServiceOnlineMatchmaker GetServiceOnlineMatchmaker()
    {
        return new ServiceOnlineMatchmaker(Hatch.NewHandle(), true);
    }
}
