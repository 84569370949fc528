/*
 * Shows the hero-challenge counter when the ShowChallengeIcon event fires and marks it complete
 * once the score crosses the hero star limit. The event subscription is made in Awake and removed
 * in OnDestroy. The challenge runs only when a star limit is set or a brag is active. During a
 * brag the counter shows the opponent's score and avatar, but completion is still measured against
 * StarLimitHero.
 */
using UnityEngine;

public class HeroChallenge : MonoBehaviour {

    #region editor serialized fields

    [SerializeField]
    private ChallengeCounter m_counter;
    #endregion

    public bool IsCompleted { get; private set; }
    public bool IsChallengeEnabled {
        get {
            return LevelManager.Instance.StarLimitHero > 0 || GameManager.Instance.CurrentBrag != null;
        }
    }

    private int m_lastScore;
    private SpriteRenderer m_backRenderer;
    private AvatarSprite m_avatarSprite;

    private void Awake() {
        EventManager.Connect(Events.ShowChallengeIcon, OnShowChallengeIcon);
    }

    private void Start() {
        m_backRenderer = m_counter.transform.FindChildRecursively("Back").GetComponent<SpriteRenderer>();
        m_avatarSprite = m_backRenderer.GetComponent<AvatarSprite>();
    }

    private void OnDestroy() {
        EventManager.Disconnect(Events.ShowChallengeIcon, OnShowChallengeIcon);
    }

    private void OnShowChallengeIcon() {
        LeanTween.cancel(gameObject);

        // Starting as completed keeps HandleScoreUpdated from firing SetComplete when the
        // challenge is disabled.
        IsCompleted = true;
        m_lastScore = LevelManager.Instance.Score;

        if (IsChallengeEnabled) {
            IsCompleted = false;
            string text = string.Empty;
            if (GameManager.Instance.CurrentBrag == null) {
                text = LevelManager.Instance.StarLimitHero.ToString();
            }
            else {
                text = GameManager.Instance.CurrentBrag.opponentScore.ToString();
                // List.Find returns null if no friend has the opponent's id.
                m_avatarSprite.SetSocialFriend(SocialFriends.Instance.AllFriends.Find(x => x.SocialId == GameManager.Instance.CurrentBrag.opponentId));
            }
            m_counter.SetText(text);
            m_counter.Show();
        }
    }

    #region external events

    public void HandleScoreUpdated() {
        int newScore = LevelManager.Instance.Score;
        // Completion needs the score to cross the limit on this update. Example: with limit 500,
        // last score 480 and new score 510, it completes. A score already at or above 500 before
        // this update does not count.
        bool isCompleted = newScore >= LevelManager.Instance.StarLimitHero && m_lastScore < LevelManager.Instance.StarLimitHero;
        if (isCompleted && !IsCompleted) {
            m_counter.SetComplete();
            IsCompleted = true;
        }
        m_lastScore = newScore;
    }
    #endregion
}
