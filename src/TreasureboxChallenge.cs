// "Open all the treasure boxes": counts the opened boxes (TreasureboxItem).
public class TreasureboxChallenge : LevelChallenge
{
    protected override int Target
    {
        get { return LevelManager.Instance.TargetTreasureboxesCount; }
    }
}
