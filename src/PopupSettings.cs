/*
 * Settings popup that shows sound, gift-code, music and social-network buttons according to
 * current state. It subscribes to social-network events in Awake and unsubscribes in OnDestroy, so
 * connect, disconnect and status events refresh the social buttons for the component's whole
 * lifetime, whether or not it is open. The action methods either close the popup and open another
 * one in the close callback, or call SocialFriends and then refresh the buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using IFacebook;

public class PopupSettings : PopupBase
{
	#region Inspector Variables
	[SerializeField] Button m_buttonConnect;
	[SerializeField] Button m_buttonDisconnect;
    [SerializeField] Button m_buttonSound;
    [SerializeField] Button m_buttonSoundSfx;
    [SerializeField] Button m_buttonGiftCodes;
    [SerializeField] GameObject m_musicButtonsContainer;
    [SerializeField] GameObject m_buttonDisconnectDigits;
	#endregion

    #region API

    /// <summary>
    /// Stores the callback in the inherited m_onExitClosing field.
    /// </summary>
    public void UpdateModel(System.Action onClose)
    {
        m_onExitClosing = onClose;
    }

    #endregion

    #region Callbacks

    protected override void Awake()
    {
        base.Awake();
        Subscribe();
    }

    #endregion

    #region Visualisation

    protected override void UpdateView()
    {
        base.UpdateView();

        m_buttonSound.GetComponent<MuteButton>().Refresh();
        m_buttonSoundSfx.GetComponent<MuteButton>().Refresh();
        // The gift-code button is shown only when GiftCodeHandler asks for it.
        m_buttonGiftCodes.gameObject.SetActive(GiftCodeHandler.Instance.ShouldShowSettingsClaimButton());
        UpdateSocialButtons();

        // Music buttons are hidden unless at least one playlist URL is configured.
        m_musicButtonsContainer.SetActive(GameConfig.Instance.HasAtLeastOnePlaylistURL);
    }

    public void OnDestroy()
    {
        Unsubscribe();
    }

	#endregion

	#region Actions

    /// <summary>
    /// Hides the news and opens PopupCredits only in the close callback, so the next popup appears
    /// after this one has closed.
    /// </summary>
    public void HowToPlay()
    {
        Close(() =>
        {
            AdsManager.Instance.HideNews();
            PopupManager.Instance.GetPopup<PopupCredits>().Open();
        });
    }

    public void AlbumGiveaway()
    {
        Close(() =>
        {
            AdsManager.Instance.HideNews();
            PopupManager.Instance.GetPopup<PopupAlbumGiveaway>().Open();
        });
    }

    public void ConnectToFacebook()
    {
        SocialFriends.Instance.Connect();
        UpdateSocialButtons();
    }

    public void DisconnectFromFacebook()
    {
        SocialFriends.Instance.Disconnect();
        UpdateSocialButtons();
    }

    /// <summary>
    /// Only refreshes the buttons; it does not call SocialFriends.
    /// </summary>
    public void DisconnectFromDigits() {
        UpdateSocialButtons();
    }

    #endregion

    #region NetworkEventsHandler

    void Subscribe()
    {
        EventManager.Connect<SocialNetworkIsConnected>(HandleSocialNetworkEvent);
        EventManager.Connect<SocialNetworkConnected>(HandleSocialNetworkEvent);
        EventManager.Connect<SocialNetworkDisconnected>(HandleSocialNetworkEvent);
    }

    void Unsubscribe()
    {
		EventManager.Disconnect<SocialNetworkIsConnected>(HandleSocialNetworkEvent);
		EventManager.Disconnect<SocialNetworkConnected>(HandleSocialNetworkEvent);
		EventManager.Disconnect<SocialNetworkDisconnected>(HandleSocialNetworkEvent);
	}

    void HandleSocialNetworkEvent(SocialNetworkEvent e)
    {
        UpdateSocialButtons();
    }

    #endregion

    #region Helpers

    void UpdateSocialButtons()
    {
		// Connect shows only when disconnected and online, and Disconnect only when connected and
		// online. When offline, or in any other network status, neither is shown.
		m_buttonConnect.gameObject.SetActive(SocialFriends.Instance.CurrentSocialNetworkStatus.Equals(SocialEnums.NetworkStatus.Disconnected) && SocialFriends.Instance.IsInternetConnection);
		m_buttonDisconnect.gameObject.SetActive(SocialFriends.Instance.CurrentSocialNetworkStatus.Equals(SocialEnums.NetworkStatus.Connected) && SocialFriends.Instance.IsInternetConnection);

		// The digits disconnect button appears only in debug builds with an internet connection.
		m_buttonDisconnectDigits.SetActive (Debug.isDebugBuild && SocialFriends.Instance.IsInternetConnection);
	}

    #endregion
}
