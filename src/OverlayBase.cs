using System;
using UnityEngine;
using UnityEngine.UI;

public class OverlayBase : MonoBehaviour
{
    [SerializeField]
    private Graphic m_background = null;
    [SerializeField]
    private float m_alpha = 0.6f;
    [SerializeField]
    private float m_fadeDuration = 0.25f;

    private bool m_isModelSet;

    public virtual void Show(bool force)
    {
        if (!m_isModelSet && GetComponent<LoadingScreen>() != null)
        {
            UpdateModel(SingletonMonoBehaviour<GameProgress>.Instance.LastLevelIndex);
        }
        Fade(m_alpha, force ? 0f : m_fadeDuration, null);
    }

    public virtual void Hide(Action onHidden = null)
    {
        m_isModelSet = false;
        LoadingScreen loadingScreen = GetComponent<LoadingScreen>();
        if (loadingScreen != null)
        {
            loadingScreen.FadeOutLoadingScreen();
        }
        Fade(0f, m_fadeDuration, onHidden);
    }

    // The curtain's loading screen shows the world of the level.
    public virtual void UpdateModel(int levelIndex)
    {
        LoadingScreen loadingScreen = GetComponent<LoadingScreen>();
        if (loadingScreen != null)
        {
            GameManager gameManager = SingletonMonoBehaviour<GameManager>.Instance;
            loadingScreen.UpdateWorldInfo(gameManager.GetEpisodeIndexByLevelIndex(Mathf.Clamp(levelIndex, 0, gameManager.LevelsCount - 1)), levelIndex);
            m_isModelSet = true;
        }
    }

    private void Fade(float alpha, float duration, Action onComplete)
    {
        LeanTween.cancel(gameObject);
        if (duration <= 0f)
        {
            SetAlpha(alpha);
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }
        LeanTween.value(gameObject, SetAlpha, m_background.color.a, alpha, duration).setUseEstimatedTime(true).setOnComplete(onComplete);
    }

    private void SetAlpha(float alpha)
    {
        Color color = m_background.color;
        color.a = alpha;
        m_background.color = color;
    }
}
