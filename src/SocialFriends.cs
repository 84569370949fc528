using System;
using System.Collections.Generic;

public class SocialFriends : SingletonMonoBehaviour<SocialFriends, SingletonPolicyDontDestroy>
{
    public SocialEnums.Network CurrentSocialNetwork { get; private set; }
    public SocialEnums.NetworkStatus CurrentSocialNetworkStatus { get; private set; }
    public bool HasDummyFriends { get; set; }
    public bool IsDummyConnected { get; set; }

    public List<SocialFriend> AllFriends
    {
        get { throw new NotImplementedException(); }
    }

    public bool IsAvailable
    {
        get { throw new NotImplementedException(); }
    }

    public bool IsInternetConnection
    {
        get { throw new NotImplementedException(); }
    }

    public string CurrentUserId()
    {
        throw new NotImplementedException();
    }

    public void Connect()
    {
        throw new NotImplementedException();
    }

    public void Disconnect()
    {
        throw new NotImplementedException();
    }

    public void NextNetwork()
    {
        throw new NotImplementedException();
    }
}
