/*
 * Central singleton for popups, overlays, HUD and debug tools. Awake instantiates every popup
 * prefab once under the popups root, indexes it by its concrete type for GetPopup, and hides it.
 * OpenPopup and ClosePopup slide popups in and out with tweens. A popup is added to or removed
 * from the open list only when its tween completes. Each popup has an overlay type that maps to
 * one shared overlay. That overlay is hidden only when no other open popup uses it. Update drives
 * the FSM and the debug keys, and sends the Escape key to a chosen open popup.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class PopupManager : SingletonMonoBehaviour<PopupManager> 
{
	[SerializeField]
    private				AnimationCurve						m_openCurve                     = null;
	[SerializeField]
    private				AnimationCurve						m_closeCurve                    = null;

	[SerializeField]
    private				OverlayBase							m_overlayGray                   = null;
	[SerializeField]
    private				OverlayBase							m_overlayCurtain                = null;
	[SerializeField]
    private				OverlayBase							m_overlayInvisible              = null;
	[SerializeField]
    private				OverlayBase							m_overlayServerInteraction      = null;
	[SerializeField]
    private				OverlayBase							m_overlayPleaseWait             = null;
	[SerializeField]
    private				OverlayBase							m_dynamicOverlay                = null;

	[SerializeField]
    private				DebugPanel							m_debugPanel                    = null;
	[SerializeField]
    private				DebugNetworkPanel					m_debugNetworkPanel             = null;
	[SerializeField]
    private				GameObject							m_buttonToggleDebugPanel        = null;
	[SerializeField]
    private				GameObject							m_buttonToggleDebugNetworkPanel = null;
    [SerializeField]
    private             GameObject                          m_buildInfo                     = null;

	[SerializeField]	
    private				RectTransform						m_popupsRoot                    = null;
	[SerializeField]
    private				GameObject							m_bottomHud                     = null;
	[SerializeField]
    private				HudTop								m_hudTop                        = null;

    [SerializeField]
    private             PromoPackButton                     m_promoButton                   = null;

	/// <summary>
	/// Each prefab must carry a PopupBase component, and no two prefabs may share a concrete type,
	/// because Dictionary.Add throws on a duplicate key.
	/// </summary>
	[SerializeField]
    private				List<GameObject>					m_popupPrefabs                  = null;

	[SerializeField]
	private				Camera                              m_popupCamera                   = null;

    public Camera PopupCamera { get { return m_popupCamera; } }

    public OverlayBase GrayOverlay { get { return m_overlayGray; } }
    public HudTop HudTop { get { return m_hudTop; } }
    public DebugPanel DebugPanel { get { return m_debugPanel; } }
    public OverlayBase CurtainOverlay { get { return m_overlayCurtain; } }
    public PromoPackButton PromoPackButton { get { return m_promoButton; } }

	[SerializeField]
	private				float								m_openDuration                  = 0.5f;
	[SerializeField]
    private				float								m_closeDuration                 = 0.5f;

	[SerializeField]
    private				FSM									m_fsm                           = new FSM();

    [SerializeField]
    private             float                               m_buttonShowDuration            = 0.7f;
    public float ButtonShowDuration { get { return m_buttonShowDuration; } }

    [SerializeField]
    private             float                               m_buttonMaxScale                = 1.1f;
    public float ButtonMaxScale { get { return m_buttonMaxScale; } }

    [SerializeField]
    private             float                               m_buttonWobbleTime              = 2f;
    public float ButtonWobbleTime { get { return m_buttonWobbleTime; } }

    /// <summary>
    /// Keyed by each popup's runtime type, so GetPopup&lt;T&gt; finds a popup only when T is that
    /// exact class, not a base class.
    /// </summary>
    private             Dictionary<System.Type, PopupBase>  m_allPopups                     = new Dictionary<System.Type, PopupBase>();
    /// <summary>
    /// Holds popups whose open tween has completed and whose close tween has not. Its order is the
    /// order in which opening finished.
    /// </summary>
    private             List<PopupBase>                     m_openedPopups                  = new List<PopupBase>();

	public enum OverlayType
	{
		None,
		Gray,
		Curtain,
        Invisible,
		ServerInteraction,
		PleaseWait
	}

    public enum Direction
    {
        None,
        Left,
        Right,
        Up,
        Down
    }

    public T GetPopup<T>() where T : PopupBase
	{
        PopupBase popup = null;

        m_allPopups.TryGetValue(typeof(T), out popup);

		// TryGetValue leaves popup null when the type is not registered, so the caller gets null
		// back, not an exception.
		return (T)popup;
    }
	
	public void OpenPopup(PopupBase popup)
	{
		// The dynamic overlay is raised first and the popup after it, so the popup ends up drawn
		// above that overlay.
		if (popup.IsUsingDynamicOverlay)
		{
			m_dynamicOverlay.GetComponent<RectTransform>().SetAsLastSibling();
			ShowOverlay(m_dynamicOverlay);
        }

		popup.GetComponent<RectTransform>().SetAsLastSibling();
		ShowOverlay(popup);
		
		m_hudTop.HandleOpenPopup(popup);
		
		popup.gameObject.SetActive(true);
		
		(popup.gameObject.transform as RectTransform).localPosition = popup.StartPosition;
		
		(popup.gameObject.transform as RectTransform).SetAsLastSibling();
		
		// The popup starts at StartPosition and tweens to OriginalPosition. Estimated time keeps
		// the tween running while Time.timeScale is zero, for example under a pause.
		LeanTween.moveLocal(
			popup.gameObject, 
			popup.OriginalPosition, 
			m_openDuration).setEase(m_openCurve).setOnComplete( delegate 
			{
                // Until this runs, the popup is not counted as open, so IsAnyPopupOpen and the
                // Escape handling skip it during its slide-in.
                m_openedPopups.Add(popup);

				popup.OnOpened();
			}
        ).setUseEstimatedTime(true);
	}
	
	public void ClosePopup(PopupBase popup, bool hideOverlay = true)
	{
		if (popup.IsUsingDynamicOverlay)
		{
            HideOverlay(m_dynamicOverlay);
        }

        // The popup is still in m_openedPopups at this point, which is why the overlay check skips
        // the popup itself by equality.
        HideOverlay(popup, hideOverlay);
		
		m_hudTop.HandleClosePopup(popup);
		
		RectTransform popupTransform = popup.gameObject.transform as RectTransform;

		LeanTween.value(popup.gameObject, (v) =>
		{
			popupTransform.anchoredPosition = v;

		}, popupTransform.anchoredPosition, popup.EndPosition, m_closeDuration).setEase(m_closeCurve).setOnComplete( delegate 
         	{
                m_openedPopups.Remove(popup);

                popup.OnClosed();

                popup.gameObject.SetActive(false);

                // After the last popup is removed, the gray and invisible overlays are hidden even
                // if some other caller showed them.
                if (m_openedPopups.Count == 0)
                {
                    HideOverlay(m_overlayGray);
                    HideOverlay(m_overlayInvisible);
                }
            }
         ).setUseEstimatedTime(true);
	}

	public void CloseAllPopups()
	{
		// Removal happens only in ClosePopup's tween completion, not directly in this loop.
		for (int i = 0; i < m_openedPopups.Count; ++i)
		{
			m_openedPopups[i].Close();
		}
	}

	public bool IsAnyPopupOpen()
	{
		return m_openedPopups.Count > 0;
	}
	
	public void DebugToggleMapHud()
	{
		m_bottomHud.SetActive(!m_bottomHud.activeSelf);
	}

	public void Refresh()
	{
        // The bottom HUD is shown only in the map scene, and the debug panel only in a scene named
        // "Popups". The network debug panel is always turned off here.
        bool map = Application.loadedLevelName.Equals(GameManager.MAP_SCENE_NAME);
		m_bottomHud.SetActive(map);
		
		bool popups = Application.loadedLevelName.Equals("Popups");
		m_debugPanel.gameObject.SetActive(popups);

        bool play = false;
        m_debugNetworkPanel.gameObject.SetActive(play);
    }

	public void ToggleDebugPanel()
	{
		m_debugPanel.gameObject.SetActive(!m_debugPanel.gameObject.activeSelf);
	}

	public void ToggleDebugNetworkPanel()
	{
		m_debugNetworkPanel.gameObject.SetActive(!m_debugNetworkPanel.gameObject.activeSelf);
	}

	protected override void Awake()
	{
		base.Awake();
		
		// Instantiate all popups.
        foreach (GameObject popupPrefab in m_popupPrefabs)
        {
            GameObject goPopup = Instantiate(popupPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            PopupBase popup = goPopup.GetComponent<PopupBase>();

            goPopup.transform.SetParent(m_popupsRoot);
            goPopup.GetComponent<RectTransform>().localPosition = Vector3.zero;
            goPopup.GetComponent<RectTransform>().localScale = Vector3.one;
            goPopup.GetComponent<RectTransform>().anchoredPosition = popup.StartPosition;
            goPopup.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

            // The component's runtime type is the key, so a prefab whose PopupBase is a subclass
            // is found under that subclass.
            m_allPopups.Add(popup.GetType(), popup);

            goPopup.SetActive(false);
		}

		// Start FSM.
		m_fsm.Start(BuildFSM(), this.gameObject);
		
		// Refresh view.
		Refresh();

        // In any build type other than "debug", all debug toggles, both panels and the build info
        // are hidden. This runs after Refresh, so Refresh's choice for the debug panel is
        // overridden.
        if (!BuildConfig.BuildType.Equals("debug"))
        {
            m_buttonToggleDebugPanel.SetActive(false);
            m_buttonToggleDebugNetworkPanel.SetActive(false);
            m_debugPanel.gameObject.SetActive(false);
            m_debugNetworkPanel.gameObject.SetActive(false);
            m_buildInfo.gameObject.SetActive(false);
        }
        
        StartCoroutine(UpdatePromoButton());
	}

	void Update()
	{
		// Update FSM.
		m_fsm.Update();
		
		// Toggle debug panel.
		if (Input.GetKeyUp(KeyCode.P))
		{
			ToggleDebugPanel();
		}
		
		// Refill soft lives.
		if (Input.GetKeyUp(KeyCode.Q))
		{
			SingletonMonoBehaviour<Inventory, SingletonPolicyDontDestroy>.Instance.RefillSoftLives(); 
        }

        if (m_openedPopups.Count > 0 && Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape priority: level info, then level failed, then level complete, checked in that
            // order whenever any of them is open. Otherwise the popup that finished opening last
            // gets the key.
            if (m_openedPopups.Contains(GetPopup<PopupLevelInfo>()))
            {
                GetPopup<PopupLevelInfo>().OnBackButtonPress();
            }
            else if (m_openedPopups.Contains(GetPopup<PopupLevelFailed>()))
            {
                GetPopup<PopupLevelFailed>().OnBackButtonPress();
            }
            else if (m_openedPopups.Contains(GetPopup<PopupLevelComplete>()))
            {
                GetPopup<PopupLevelComplete>().OnBackButtonPress();
            }
            else
            {
                m_openedPopups[m_openedPopups.Count - 1].OnBackButtonPress();
            }
        }
	}

	// FSM ------------------------------------------------------------------
	private FSM.State BuildFSM()
	{
		// The FSM has a single idle state with no transitions.
		FSM.State stateIdle = new FSM.State{ name = "stateIdle" };

        return stateIdle;
    }
	
	/// <summary>
	/// Refreshes the promo button once per second for as long as the manager lives. WaitForSeconds
	/// uses scaled time, so this pauses while Time.timeScale is zero.
	/// </summary>
	private IEnumerator UpdatePromoButton()
	{
		while (true)
		{
			m_promoButton.Refresh();

			yield return new WaitForSeconds(1f);
		}
	}
	
	// Overlay management.
	public void ShowPleaseWaitOverlay()
	{
		ShowOverlay(GetOverlayByType(OverlayType.PleaseWait));
	}

	public void HidePleaseWaitOverlay()
	{
		HideOverlay(GetOverlayByType(OverlayType.PleaseWait));
	}

	public void ShowProcessingPurchaseOverlay()
	{
		ShowOverlay(GetOverlayByType(OverlayType.ServerInteraction));
	}

	public void HideProcessingPurchaseOverlay()
	{
		HideOverlay(GetOverlayByType(OverlayType.ServerInteraction));
	}

    public void ShowInvisibleOverlay()
    {
        ShowOverlay(GetOverlayByType(OverlayType.Invisible));
    }

    public void HideInvisibleOverlay()
    {
        HideOverlay(GetOverlayByType(OverlayType.Invisible));
    }

    public bool IsCurtainOverlayActive()
    {
        return m_overlayCurtain.gameObject.activeSelf;
    }

	public void ShowOverlayCurtain(bool force)
	{
		ShowOverlay(m_overlayCurtain, force);
	}
	
	public void HideOverlayCurtain()
	{
        // The curtain is deactivated after a fixed m_closeDuration rather than from a Hide
        // completion callback, so its hide animation is assumed to fit in that time.
        m_overlayCurtain.Hide();

        LeanTween.delayedCall(m_closeDuration, delegate ()
        {
            m_overlayCurtain.gameObject.SetActive(false);
        });
	}

    public void ShowOverlay(OverlayBase overlay, bool force = false)
    {
        // An overlay that is already active is left alone, so repeated show calls do not restart
        // its show animation. Null, as returned for OverlayType.None, is ignored.
        if (overlay != null && !overlay.gameObject.activeSelf)
        {
            overlay.gameObject.SetActive(true);
            overlay.Show(force);
        }
    }

    public void HideOverlay(OverlayBase overlay, bool force = false)
    {
        if (overlay != null)
        {
            // With force, the overlay is switched off at once. Otherwise it is deactivated only
            // when its Hide animation reports completion.
            if (force)
            {
                overlay.gameObject.SetActive(false);
            }
            else
            {
                overlay.Hide(delegate 
                {   
                    overlay.gameObject.SetActive(false);
                });
            }
        }
    }

    public void ShowLoadingScreen(System.Action onCompleteAction, bool force = false)
    {
        // The loading screen is a component on the curtain overlay. Without that component, the
        // call does nothing and onCompleteAction never runs.
        LoadingScreen loadingScreen = m_overlayCurtain.GetComponent<LoadingScreen>();
        if (loadingScreen != null)
        {
            loadingScreen.SetLoadingScreenVisibility();
            loadingScreen.FadeInLoadingScreen(onCompleteAction, force);
        }
    }

	// Private overlay management.
	private void ShowOverlay(PopupBase popup)
	{
		ShowOverlay(GetOverlayByPopup(popup));
	}

	private void HideOverlay(PopupBase popup, bool hideOverlay)
	{
		if (hideOverlay)
		{
			foreach (PopupBase currentPopup in m_openedPopups)
			{
				// Another open popup with the same overlay type still needs the overlay, so it is
				// kept. For example, closing one of two gray popups leaves the gray overlay up.
				if
				(
					!popup.Equals(currentPopup)
					&& popup.OverlayType.Equals(currentPopup.OverlayType)
				)
				{
					return;
				}
			}

			HideOverlay(GetOverlayByPopup(popup));
		}
	}
	
	private OverlayBase GetOverlayByPopup(PopupBase popup)
	{
		return GetOverlayByType(popup.OverlayType);
	}
	
	private OverlayBase GetOverlayByType(OverlayType type)
	{
		switch (type)
	    {
			case OverlayType.Gray               :   return m_overlayGray;
            case OverlayType.Curtain            :   return m_overlayCurtain;
            case OverlayType.Invisible          :   return m_overlayInvisible;
            case OverlayType.ServerInteraction  :   return m_overlayServerInteraction;
            case OverlayType.PleaseWait         :   return m_overlayPleaseWait;
            default                             :   return null;
        }
    }

	/// <summary>
	/// Opens the level-start group in order: curtain model, level info, level brief, then either
	/// the character challenge popup, when the level has a positive time limit, or the leaderboard.
	/// PopupLevelInfo closes the brief itself, and OnEnterClosing closes the last two.
	/// </summary>
	public static void ShowPopupsForStartingLevel(int levelIndex)
	{
        // Update overlay popup.
        SingletonMonoBehaviour<PopupManager>.Instance.m_overlayCurtain.UpdateModel(levelIndex);
		
		// Update and open popup "Level info".
        SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupLevelInfo>().UpdateModel(levelIndex);
        SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupLevelInfo>().Open();
		
		// Update and open popup "Level brief".
        SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupLevelBrief>().UpdateModel(levelIndex);
        SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupLevelBrief>().Open();

        if (SingletonMonoBehaviour<GameManager>.Instance.GetLevelParams(levelIndex).m_timeLimit > 0)
        {
            // Update and open popup "Character challeng".
            SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupCharacterChallenge>().UpdateModel(levelIndex, PopupCharacterChallenge.StartingPopup.LevelInfo);
            SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupCharacterChallenge>().Open();
        }
        else
        {
            // Update and open popup "Leaderboard".
            SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupLeaderboard>().UpdateModel(levelIndex);
            SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupLeaderboard>().Open();
        }

		Fabric.EventManager.Instance.PostEvent("Play/Map/StartLevelPopup/Show");
	}

    public static void ShowPopupNotifications(System.Action onExitClosing = null)
    {
        // When no notification dialog is due, the callback runs right away, so callers continue
        // the same way in both cases.
        if (SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.HasToShowNotificationDialog())
        {
            SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupNotifications>().UpdateModel(onExitClosing);
            SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupNotifications>().Open();
        }
        else if (onExitClosing != null)
        {
            onExitClosing();
        }
    }

    public static bool IsPointerOverUI()
    {
        bool result = false;

        // With touch input, any touch that has not ended or been cancelled and is over UI counts.
        // With other input modules, only a left mouse button pressed, released or held this frame
        // is checked. With no button activity, the result is false.
        if (UnityEngine.EventSystems.EventSystem.current.currentInputModule is UnityEngine.EventSystems.TouchInputModule)
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                Touch touch = Input.touches[i];

                if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                {
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touches[i].fingerId))
                    {
                        result = true;
                        break;
                    }
                }
            }
        }
        else if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0) || Input.GetMouseButton(0))
        {
            result = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
        }

        return result;
    }
}
