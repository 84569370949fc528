/*
 * Shows a loading overlay that displays either the current world's title, gem sprite and gem
 * description, or one powerup panel. It fades the overlay by setting the alpha of a CanvasGroup
 * among its children. UpdateWorldInfo stores the world and level that SetLoadingScreenVisibility
 * later uses to gate powerup panels, so it should run first. A localization reload re-applies the
 * stored world. The screen comes from the GameProgress rotation, and panels that are still locked
 * or were shown last time are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class LoadingScreen : MonoBehaviour
{
    [Serializable]
    public class WorldInfo
    {
        /// <summary>
        /// Localization key, resolved through Localizer every time the world info is applied.
        /// </summary>
        public string m_worldTitleTID;
        public Sprite m_worldGemSprite;
        public string m_worldGemDescriptionTID;
    }

    [SerializeField]
    private Text m_worldTitle;
    [SerializeField]
    private Image m_worldGemSprite;
    [SerializeField]
    private Text m_worldGemDescription;
    [SerializeField]
    private GameObject m_worldInfo;

    private int m_worldIndex;
    private int m_levelNumber;
    
    [SerializeField]
    private List<WorldInfo> m_worldInfos = new List<WorldInfo>();

    [Serializable]
    public class PowerupInfo
    {
        public GameObject m_powerup;
        /// <summary>
        /// Lowest level at which this panel may be chosen. It is compared with the level number
        /// passed to UpdateWorldInfo.
        /// </summary>
        public int m_appearingLevel;
    }
    
    [SerializeField]
    private List<PowerupInfo> m_powerupInfos = new List<PowerupInfo>();
    
    /// <summary>
    /// Screen chosen on the previous call: 0 is the world info and i is m_powerupInfos[i - 1]. -1
    /// means nothing has been shown yet.
    /// </summary>
    private int m_lastCurrentScreen = -1;
    
    private void Start()
    {
        EventManager.Connect<LocalizationReloaded>(OnLocalizationReloaded);
    }

    private void OnDestroy()
    {
        EventManager.Disconnect<LocalizationReloaded>(OnLocalizationReloaded);
    }

    private void OnLocalizationReloaded(LocalizationReloaded e)
    {
        UpdateWorldInfo(m_worldIndex, m_levelNumber);
    }

    public void SetLoadingScreenVisibility()
    {
        for (int i = 0; i < m_powerupInfos.Count; i++)
        {
            m_powerupInfos[i].m_powerup.SetActive(false);
        }

        // The rotation gets one slot per powerup plus slot 0 for the world info.
        int screenIndex = SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.GetLoadingScreenRotation(m_powerupInfos.Count + 1);
        if (screenIndex == 0)
        {
            m_worldInfo.SetActive(true);
        }
        else
        {
            m_worldInfo.SetActive(false);
            bool isScreenFound = false;
            bool isCircleWay = false;
            while (!isScreenFound)
            {
                // A powerup slot is accepted only if the current level has unlocked it and it is
                // not the slot shown last time. The repeat check never applies to slot 0.
                if (m_powerupInfos[screenIndex - 1].m_appearingLevel <= m_levelNumber && m_lastCurrentScreen != screenIndex)
                {
                    isScreenFound = true;
                    m_powerupInfos[screenIndex - 1].m_powerup.SetActive(true);
                }
                else
                {
                    screenIndex++;
                    // Running past the end once wraps to slot 1, and a second overrun falls back
                    // to the world info. Example with 3 powerups starting at slot 3: 3 is
                    // rejected, the walk wraps to 1, then 1, 2 and 3 are rejected, so slot 0 is
                    // shown.
                    if (screenIndex - 1 >= m_powerupInfos.Count)
                    {
                        if (!isCircleWay)
                        {
                            isCircleWay = true;
                            screenIndex = 1;
                        }
                        else
                        {
                            screenIndex = 0;
                            isScreenFound = true;
                            m_worldInfo.SetActive(true);
                        }
                    }
                }
            }
        }

        m_lastCurrentScreen = screenIndex;

        // fix alpha in case of screen restart
        if (transform.childCount == 1)
        {
            // Reactivates the single child and sets alpha to 0, so the next fade-in starts from
            // transparent.
            transform.GetChild(0).gameObject.SetActive(true);
            UpdateAlpha(0.0f);
        }
    }
    
    public void UpdateWorldInfo(int worldIndex, int levelNumber)
    {
        m_levelNumber = levelNumber;

        // Example with 4 worlds: index 6 becomes 3 and index -1 becomes 0.
        worldIndex = Mathf.Clamp(worldIndex, 0, m_worldInfos.Count - 1);
        m_worldIndex = worldIndex;

        m_worldTitle.text = SingletonMonoBehaviour<Localizer>.Instance.Resolve(m_worldInfos[worldIndex].m_worldTitleTID).translation;
        m_worldGemDescription.text = SingletonMonoBehaviour<Localizer>.Instance.Resolve(m_worldInfos[worldIndex].m_worldGemDescriptionTID).translation;
        m_worldGemSprite.sprite = m_worldInfos[worldIndex].m_worldGemSprite;
    }

    public void FadeInLoadingScreen(Action onCompleteAction, bool force)
    {
        if (force)
        {
            // A forced fade sets full alpha at once and invokes the callback synchronously, before
            // returning.
            UpdateAlpha(1.0f);
            if (onCompleteAction != null) 
            {
                onCompleteAction.Invoke();
            }
        }
        else
        {
            // Always tweens from 0, whatever the current alpha, using LeanTween's estimated time
            // rather than scaled delta time. The callback runs when the tween completes.
            LeanTween.value(transform.GetChild(0).gameObject, UpdateAlpha, 0.0f, 1.0f, 0.2f).setEase(LeanTweenType.linear).setUseEstimatedTime(true).setOnComplete(onCompleteAction);
        }
    }
    
    public void FadeOutLoadingScreen()
    {
        CanvasGroup canvasGroup = GetComponentInChildren<CanvasGroup>();
        // Starts from the current alpha, so a partly faded screen fades out from where it is.
        // Nothing happens when there is no CanvasGroup or it is already transparent.
        if (canvasGroup != null && canvasGroup.alpha > 0.0f)
        {
            LeanTween.value(transform.GetChild(0).gameObject, UpdateAlpha, canvasGroup.alpha, 0.0f, 0.2f).setEase(LeanTweenType.linear).setUseEstimatedTime(true);
        }
    }
    
    
    public void UpdateAlpha(float f)
    {
        // Uses the first CanvasGroup found on this object or its children. Without one the call
        // does nothing.
        CanvasGroup canvasGroup = GetComponentInChildren<CanvasGroup>();
        if (canvasGroup != null)
        {
            canvasGroup.alpha = f;
        }
    }
}
