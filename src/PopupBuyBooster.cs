public class PopupBuyBooster : PopupBase
{
    private PuzzleData.BoosterId m_boosterId;

    public void UpdateModel(PuzzleData.BoosterId boosterId)
    {
        m_boosterId = boosterId;
    }
}
