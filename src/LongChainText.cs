/*
 * Pops up a sprite badge over a chain whose length reaches a configured threshold, picking the
 * sprite for the highest threshold met. Show places the badge in HUD space, scales it in while it
 * rises, then flashes, fades it out and lifts it a little further. Awake and a level reset keep
 * the badge hidden.
 */
using UnityEngine;
using System;

public class LongChainText : MonoBehaviour 
{
    [Serializable]
    public class LengthSprite
    {
        /// <summary>
        /// Minimum chain length for this sprite. Entries are read as ascending, and entry 0 is the
        /// overall threshold.
        /// </summary>
        public int chainlLength;
        public Sprite sprite; 
    }
    [SerializeField]
    private SpriteRenderer m_back;
    [SerializeField]
    private SpriteRenderer m_backgroundSparkEffectSprite;
    [SerializeField]
    private Animator m_backgroundSparkEffect;
    [SerializeField]
    private Animator m_flashEffect;
    [SerializeField]
    private LengthSprite[] m_lengthToSprite;

    [SerializeField]
    [Header("Animation")]
    private float m_scaleTime = 0.3f;
    [SerializeField]
    private float m_moveUpSpeed = 0.4f;
    [SerializeField]
    private float m_hideTime = 1f;

    private int m_lastTurnIndex = -1;

    private void Awake()
    {
        m_back.enabled = false;
        m_backgroundSparkEffect.gameObject.SetActive(false);
    }

    private void Start()
    {
        EventManager.Connect(Events.LevelReset, LevelReset);
    }

    private void OnDestroy()
    {
        EventManager.Disconnect(Events.LevelReset, LevelReset);
    }

    private void LevelReset()
    {
        m_back.enabled  = false;
        m_lastTurnIndex = -1;
    }

    public void Show(int groupLength, Vector3 position)
    {
        // Maps the chain position into HUD space before placing the badge.
        transform.position = LevelCameras.WorldFromMainToHudPoint(position);

        if (LevelManager.Instance.TurnIndex != m_lastTurnIndex)
        {
            m_lastTurnIndex = LevelManager.Instance.TurnIndex;   
        }

        // Chains shorter than the first entry show nothing: with thresholds 5, 7 and 10, a length
        // of 4 is ignored.
        if (groupLength >= m_lengthToSprite[0].chainlLength)
        {
            LengthSprite lengthSprite = GetLengthSprite(groupLength);

            m_back.enabled              = true;
            m_back.sprite               = lengthSprite.sprite;
            m_backgroundSparkEffectSprite.sprite = lengthSprite.sprite;
            Color tempColor             = m_back.color;
            tempColor.a                 = 1f;
            m_back.color                = tempColor;
            m_back.transform.localPosition = Vector3.zero;

            // Cancels tweens still running from an earlier chain and resets alpha, position and
            // scale, so each badge replays from the start.
            LeanTween.cancel(m_back.gameObject);
            m_back.transform.localScale = Vector3.zero;
            // Rises by m_moveUpSpeed * m_hideTime during the scale-in. With the defaults that is
            // 0.4 * 1 = 0.4 units over 0.3 seconds.
            LeanTween.moveLocal(m_back.gameObject, Vector3.up * m_moveUpSpeed * m_hideTime, m_scaleTime).setEase(LeanTweenType.easeInBack);
            m_backgroundSparkEffect.gameObject.SetActive(true);
            m_backgroundSparkEffect.SetTrigger("PlayEffect");
            LeanTween.scale(m_back.gameObject, Vector3.one, m_scaleTime).setOnComplete(
                delegate
                {
                    m_flashEffect.SetTrigger("PlayEffect");

                    // Fades over m_hideTime, then disables the renderer so the badge stays hidden
                    // until the next Show.
                    LeanTween.alpha(m_back.gameObject, 0.0f, m_hideTime).setOnComplete(
                        delegate
                        {
                            m_back.enabled = false;
                        
                    });

                    // moveY works in world space and adds 0.25 to the badge's current world
                    // height.
                    LeanTween.moveY(m_back.gameObject, m_back.transform.position.y + 0.25f, m_hideTime);

                    m_backgroundSparkEffect.gameObject.SetActive(false);
                });
        }
    }

    private LengthSprite GetLengthSprite(int groupLength)
    {
        int lengthSpriteIndex = -1;
        // Scans from the last entry down and returns the first one whose threshold the length
        // meets. With thresholds 5, 7 and 10, a length of 8 gets index 1. Returns null when
        // nothing matches, which Show avoids by checking entry 0 first.
        for (int i = m_lengthToSprite.Length; --i >= 0; )
        {
            if (groupLength >= m_lengthToSprite[i].chainlLength)
            {
                lengthSpriteIndex = i;
                break;
            }
        }

        return (lengthSpriteIndex >= 0) ? m_lengthToSprite[lengthSpriteIndex] : null;
    }
}
