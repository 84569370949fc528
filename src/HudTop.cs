/*
 * Drives the top HUD bar. It slides the stars, lives and coins counters in and out with LeanTween,
 * keeps the heart refill button and the next-life timer text refreshed, and opens the shop popups.
 * Start records each counter's resting anchored position as its closed position. OnSceneLoaded
 * runs once in Start and again on every GameManagerSceneLoaded event; it opens the counters on the
 * map scene and snaps them closed on any other scene. On the level scene, popups that control
 * counters open them, and a list of those popups keeps the counters open until the last one
 * closes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HudTop : MonoBehaviour
{
    [SerializeField]
    private Button m_openShopButton = null;

    [SerializeField]
    private RectTransform m_starsCounter = null;

    [SerializeField]
    private RectTransform m_starsCounterText = null;

    [SerializeField]
    private RectTransform m_starTrack = null;

    [SerializeField]
    private RectTransform m_lifesCounter = null;

    [SerializeField]
    private RectTransform m_coinsCounter = null;

    [SerializeField]
    private Button m_addCoinsButton = null;

    [SerializeField]
    private Button m_addHeartsButton = null;

    [SerializeField]
    private Text m_textLifeTimer = null;

    [SerializeField]
    private GameObject m_vignetteEffect = null;

    [SerializeField]
    private Animator m_heartIcon = null;

    [SerializeField]
    private Animator m_heartGlim = null;

    [SerializeField]
    private Animator m_heartCounterBackgroundShine = null;

    [SerializeField]
    private Animator m_lifeIcon = null;

    [SerializeField]
    private Animator m_lifeGlim = null;

    [SerializeField]
    private Animator m_lifeCounterBackgroundShine = null;

    [SerializeField]
    private Animator m_coinIcon = null;

    [SerializeField]
    private Animator m_coinGlim = null;

    [SerializeField]
    private Animator m_coinCounterBackgroundShine = null;

    /// <summary>
    /// Seconds each open or close tween lasts. Both tweens are set to use estimated time.
    /// </summary>
    [SerializeField]
    private float m_openAndCloseDuration = 0.25f;

    /// <summary>
    /// Resting positions taken from the scene layout in Start. A counter counts as closed at this
    /// position and as open when moved down from it by its own height.
    /// </summary>
    private Vector2 m_starsCounterClosePosition = Vector2.zero;
    private Vector2 m_lifesCounterClosePosition = Vector2.zero;
    private Vector2 m_coinsCounterClosePosition = Vector2.zero;

    /// <summary>
    /// Both checks compare the loaded scene name against GameManager's constants, so on any other
    /// scene both are false.
    /// </summary>
    public bool IsOnMap { get { return Application.loadedLevelName.Equals(GameManager.MAP_SCENE_NAME); } }
    public bool IsOnLevel { get { return Application.loadedLevelName.Equals(GameManager.LEVEL_SCENE_NAME); } }

    public void Close()
    {
        CloseAll();
    }

    /// <summary>
    /// Popups that currently hold the counters open on the level scene. The counters close only
    /// when this list becomes empty again.
    /// </summary>
    private System.Collections.Generic.List<PopupBase> m_popups = new System.Collections.Generic.List<PopupBase>();

    /// <summary>
    /// Acts only on the level scene and only for popups with IsControllingCounters set. List.Add
    /// keeps duplicates, so opening the same popup twice takes two matching closes before the
    /// counters close.
    /// </summary>
    public void HandleOpenPopup(PopupBase popup)
    {
        if (IsOnLevel && popup.IsControllingCounters)
        {
            m_popups.Add(popup);
            OpenAll();
        }
    }

    /// <summary>
    /// Remove drops a single occurrence and ignores popups that are not in the list. The counters
    /// close whenever the list is empty after the removal.
    /// </summary>
    public void HandleClosePopup(PopupBase popup)
    {
        if (IsOnLevel && popup.IsControllingCounters)
        {
            m_popups.Remove(popup);
            if(m_popups.Count == 0)
                CloseAll();
        }
    }

    /// <summary>
    /// On non-map scenes, force makes the counters snap closed and hide without a tween.
    /// </summary>
    private void OnSceneLoaded()
    {
        if (IsOnMap)
            OpenAll();
        else
            CloseAll(force: true);

        // vignette effect only for map
        m_vignetteEffect.SetActive(IsOnMap);
    }

    private void OpenAll()
    {
        OpenStarsCounter();
        OpenLifesCounter();
        OpenCoinsCounter();
    }

    /// <summary>
    /// With force, every counter jumps to its close position and is hidden at once instead of
    /// tweening.
    /// </summary>
    private void CloseAll(bool force = false)
    {
        CloseStarsCounter(force);
        CloseLifesCounter(force);
        CloseCoinsCounter(force);
    }

    /// <summary>
    /// The close positions must be captured before the first OnSceneLoaded call, because its open
    /// and close paths use them as targets.
    /// </summary>
    private void Start () 
    {
        EventManager.Connect(Events.GameManagerSceneLoaded, OnSceneLoaded);

        m_starsCounterClosePosition = m_starsCounter.anchoredPosition;
        m_lifesCounterClosePosition = m_lifesCounter.anchoredPosition;
        m_coinsCounterClosePosition = m_coinsCounter.anchoredPosition;

        OnSceneLoaded();

        StartCoroutine(RefreshLifeRefillButton());
        StartCoroutine(RefreshLifeTimer());
    }

    /// <summary>
    /// Polls once a second in scaled time. The heart refill button is interactable only while the
    /// lives count is below the configured maximum.
    /// </summary>
    private IEnumerator RefreshLifeRefillButton()
    {
        while (true)
        {
            m_addHeartsButton.interactable = SingletonMonoBehaviour<Inventory>.Instance.LivesCount < SingletonMonoBehaviour<GameConfig>.Instance.MaxLivesCount;
            yield return new WaitForSeconds(1.0f);
        }
    }


    /// <summary>
    /// Refreshes the timer text every quarter second of real time, so the countdown keeps updating
    /// even when the game's time scale is zero.
    /// </summary>
    private IEnumerator RefreshLifeTimer()
    {
        while (true)
        {
            m_textLifeTimer.text = TimeTillNextHeart();
            yield return StartCoroutine(WaitForRealSeconds(0.25f));
        }
    }

    /// <summary>
    /// Yields frame by frame until the given span of realtimeSinceStartup has passed. Unlike
    /// WaitForSeconds, it ignores Time.timeScale.
    /// </summary>
    private IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Returns mm:ss for the rounded seconds until the next life, a "full" text when that value is
    /// negative, or an empty string when no Inventory exists. Example: 125.4 rounds to 125 and
    /// gives 02:05. Only the minute and second parts are shown, so 3700 seconds reads 01:40.
    /// </summary>
    public static string TimeTillNextHeart()
    {
        if (SingletonMonoBehaviour<Inventory>.Instance != null)
        {
            int seconds = Mathf.RoundToInt(SingletonMonoBehaviour<Inventory>.Instance.GetSecondsToNextLife());
            if (seconds >= 0)
            {
                TimeSpan time = TimeSpan.FromSeconds(seconds);
                return time.Minutes.ToString("D2") + ":" + time.Seconds.ToString("D2");
            }
            else
            {
                // Falls back to the literal Full when no Localizer instance exists.
                if (SingletonMonoBehaviour<Localizer>.Instance != null)
                {
                    return SingletonMonoBehaviour<Localizer>.Instance.Resolve("TID_FULL").translation;
                }
                return "Full";
            }
        }
        return string.Empty;
    }

    private void OpenStarsCounter()
    {
        OpenCounter(m_starsCounter, m_starsCounterClosePosition);
        // The star track appears with the counter only on the map, and closing the counter always
        // hides it.
        m_starTrack.gameObject.SetActive(IsOnMap);
    }

    private void CloseStarsCounter(bool force)
    {
        CloseCounter(m_starsCounter, m_starsCounterClosePosition, force);
        m_starTrack.gameObject.SetActive(false);
    }

    private void OpenLifesCounter()
    {
        OpenCounter(m_lifesCounter, m_lifesCounterClosePosition);
    }

    private void CloseLifesCounter(bool force)
    {
        CloseCounter(m_lifesCounter, m_lifesCounterClosePosition, force);
    }

    private void OpenCoinsCounter()
    {
        OpenCounter(m_coinsCounter, m_coinsCounterClosePosition);
    }

    private void CloseCoinsCounter(bool force)
    {
        CloseCounter(m_coinsCounter, m_coinsCounterClosePosition, force);
    }

    /// <summary>
    /// Activates the counter first, then cancels any running tween on it so an open and a close
    /// never run together. It then tweens from the current position to one height below the close
    /// position. Example: a close position of (0, 100) and a height of 80 give a target of (0, 20).
    /// </summary>
    private void OpenCounter(RectTransform counter, Vector2 closePosition)
    {
        counter.gameObject.SetActive(true);

        LeanTween.cancel(counter.gameObject);
        LeanTween.value(counter.gameObject, (Vector3 v) => { counter.anchoredPosition = v; }, counter.anchoredPosition, closePosition - new Vector2(0, counter.sizeDelta.y), m_openAndCloseDuration)
            .setEase(LeanTweenType.easeInSine)
            .setUseEstimatedTime(true);
    }

    /// <summary>
    /// With force, the counter jumps and hides immediately. Otherwise it is deactivated only when
    /// the tween completes, so an OpenCounter call that cancels this tween keeps the counter
    /// visible.
    /// </summary>
    private void CloseCounter(RectTransform counter, Vector2 closePosition, bool force)
    {
        LeanTween.cancel(counter.gameObject);
        if (force)
        {
            counter.anchoredPosition = closePosition;
            counter.gameObject.SetActive(false);
        }
        else
        {
            LeanTween.value(counter.gameObject, (Vector3 v) => { counter.anchoredPosition = v; }, counter.anchoredPosition, closePosition, m_openAndCloseDuration)
                .setEase(LeanTweenType.easeInSine)
                .setOnComplete(() => { counter.gameObject.SetActive(false); })
                .setUseEstimatedTime(true);
        }
    }

    /// <summary>
    /// Returns a world position. x comes from the stars text plus 0.3, while y and z come from the
    /// counter itself.
    /// </summary>
    public Vector3 GetStarsCounterPosition()
    {
        Vector3 value = new Vector3(m_starsCounterText.position.x + 0.3f, m_starsCounter.position.y, m_starsCounter.position.z);
        return value;
    }

    public Vector3 GetLifesCounterPosition()
    {
        Vector3 value = new Vector3(m_lifesCounter.position.x, m_lifesCounter.position.y, m_lifesCounter.position.z);
        return value;
    }

    public Vector3 GetCoinsCounterPosition()
    {
        Vector3 value = new Vector3(m_coinsCounter.position.x, m_coinsCounter.position.y, m_coinsCounter.position.z);
        return value;
    }

    /// <summary>
    /// The icon and the glim get animator triggers. The heart background shine is played as a named
    /// state, whereas the life and coin shines use a trigger.
    /// </summary>
    public void PlayEffectsHeart()
    {
        m_heartIcon.SetTrigger("HeartCountIncreaseHeart");
        m_heartGlim.SetTrigger("HeartCounterIncreaseGlim");
        m_heartCounterBackgroundShine.Play("MapCounterBackgroundShine");
    }

    public void PlayEffectsLife()
    {
        m_lifeIcon.SetTrigger("Play");
        m_lifeGlim.SetTrigger("Play");
        m_lifeCounterBackgroundShine.SetTrigger("MapCounterBackgroundShine");
    }

    public void PlayEffectsCoin()
    {
        m_coinIcon.SetTrigger("Play");
        m_coinGlim.SetTrigger("Play");
        m_coinCounterBackgroundShine.SetTrigger("MapCounterBackgroundShine");
    }

    /// <summary>
    /// Resets the shop model with nulls and opens it only if it is not already open. The click
    /// sound is posted through Fabric in both cases.
    /// </summary>
    public void OpenShop()
    {
        var popup = SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupShop>();

        if (!popup.IsOpened())
        {
            popup.UpdateModel(null, null);
            popup.Open();
        }

        Fabric.EventManager.Instance.PostEvent("Play/UI/Button/Click");
    }

    /// <summary>
    /// Follows the same pattern as OpenShop, but first switches the out-of-hearts popup to refill
    /// mode.
    /// </summary>
    public void OpenLifeShop()
    {
        var popup = SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupOutOfHearts>();

        if (!popup.IsOpened())
        {
            popup.UpdateMode(PopupOutOfHearts.Mode.RefillHearts);
            popup.UpdateModel(null, null);
            popup.Open();
        }

        Fabric.EventManager.Instance.PostEvent("Play/UI/Button/Click");
    }
}
