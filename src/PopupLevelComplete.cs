using UnityEngine;
using UnityEngine.UI;

// Shows the level's score and stars; continuing leads back to the map.
public class PopupLevelComplete : PopupBase
{
    [SerializeField]
    private Text m_titleText = null;
    [SerializeField]
    private Text m_scoreText = null;
    [SerializeField]
    private Image[] m_stars = null;

    private int m_levelNumber;
    private int m_starsCount;
    private int m_score;

    public void UpdateModel(int levelNumber, int stars, int score)
    {
        m_levelNumber = levelNumber;
        m_starsCount = stars;
        m_score = score;
    }

    protected override void UpdateView()
    {
        base.UpdateView();

        m_titleText.text = (m_levelNumber + 1).ToString();
        m_scoreText.text = m_score.ToString();
        for (int i = 0; i < m_stars.Length; i++)
        {
            m_stars[i].gameObject.SetActive(i < m_starsCount);
        }

        Fabric.EventManager.Instance.PostEvent("Play/Game/Popups/LevelComplete");
    }

    public void OnContinue()
    {
        Close(SingletonMonoBehaviour<GameManager>.Instance.GoToMap, false);
    }

    public override void OnBackButtonPress()
    {
        OnContinue();
    }
}
