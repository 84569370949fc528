using System.Collections.Generic;
using System.Net.NetworkInformation;
using UnityEngine;

public class SocialFriends : SingletonMonoBehaviour<SocialFriends, SingletonPolicyDontDestroy>
{
    private const string KeyConnected = "SocialConnected";
    private const string DummyUserId = "1";

    private SocialFriendsProviderBase m_provider;

    public SocialEnums.Network CurrentSocialNetwork { get; private set; } = SocialEnums.Network.Milenor;
    public SocialEnums.NetworkStatus CurrentSocialNetworkStatus { get; private set; }
    public bool HasDummyFriends { get; set; }
    public bool IsDummyConnected { get; set; }

    public List<SocialFriend> AllFriends
    {
        get { return m_provider != null ? m_provider.Friends : new List<SocialFriend>(); }
    }

    public bool IsAvailable
    {
        get { return CurrentSocialNetworkStatus == SocialEnums.NetworkStatus.Connected; }
    }

    public bool IsInternetConnection
    {
        get { return NetworkInterface.GetIsNetworkAvailable(); }
    }

    public string CurrentUserId()
    {
        return CurrentSocialNetwork == SocialEnums.Network.Dummy ? DummyUserId : Hatch.ServiceIdentity.GetUserProfile().GetAccountId();
    }

    private void Start()
    {
        if (PlayerPrefs.GetInt(KeyConnected, 0) == 1)
        {
            Login(true);
        }
        else
        {
            EventManager.SendEvent(new SocialNetworkIsConnected());
        }
    }

    public void Connect()
    {
        Login(false);
    }

    public void Disconnect()
    {
        if (IsAvailable)
        {
            GameAnalytics.SocialNetworkDisconnected(CurrentSocialNetwork.ToString(), CurrentUserId());
        }
        FB.Logout();
        m_provider = null;
        CurrentSocialNetworkStatus = SocialEnums.NetworkStatus.Disconnected;
        PlayerPrefs.SetInt(KeyConnected, 0);
        EventManager.SendEvent(new SocialNetworkDisconnected { IsSuccess = true });
    }

    public void NextNetwork()
    {
        Disconnect();
        CurrentSocialNetwork = (SocialEnums.Network)(((int)CurrentSocialNetwork + 1) % 3);
    }

    private void Login(bool restoring)
    {
        if (CurrentSocialNetwork == SocialEnums.Network.Dummy)
        {
            OnLogin(IsDummyConnected ? null : "dummy not connected", restoring);
            return;
        }
        FB.Login("public_profile,user_friends", result => OnLogin(result.Error, restoring));
    }

    private void OnLogin(string error, bool restoring)
    {
        bool ok = error == null;
        CurrentSocialNetworkStatus = ok ? SocialEnums.NetworkStatus.Connected : SocialEnums.NetworkStatus.Disconnected;
        PlayerPrefs.SetInt(KeyConnected, ok ? 1 : 0);
        if (restoring)
        {
            EventManager.SendEvent(new SocialNetworkIsConnected { IsSuccess = ok, Error = error });
        }
        else
        {
            EventManager.SendEvent(new SocialNetworkConnected { IsSuccess = ok, Error = error });
            if (ok)
            {
                GameAnalytics.SocialNetworkConnected(CurrentSocialNetwork.ToString(), CurrentUserId());
            }
        }
        if (!ok)
        {
            return;
        }
        if (HasDummyFriends || CurrentSocialNetwork == SocialEnums.Network.Dummy)
        {
            m_provider = new SocialFriendsProviderDummy();
            EventManager.SendEvent(new SocialFriendsRefreshed { IsSuccess = true });
        }
        else
        {
            m_provider = new SocialFriendsProviderFacebook();
        }
    }
}
