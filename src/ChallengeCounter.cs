using UnityEngine;

// The HUD counter of a challenge; has a child "Back" with a SpriteRenderer and an AvatarSprite.
public class ChallengeCounter : MonoBehaviour
{
    [SerializeField]
    private SpriteFontText m_text;
    [SerializeField]
    private GameObject m_completeMark;

    public void SetText(string text)
    {
        m_text.Text = text;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        m_completeMark.SetActive(false);
    }

    public void SetComplete()
    {
        m_completeMark.SetActive(true);
    }
}
