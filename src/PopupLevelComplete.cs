public class PopupLevelComplete : PopupBase
{
    private int m_levelNumber;
    private int m_stars;
    private int m_score;

    public void UpdateModel(int levelNumber, int stars, int score)
    {
        m_levelNumber = levelNumber;
        m_stars = stars;
        m_score = score;
    }
}
