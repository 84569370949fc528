// "Collect all the brooches": counts the collected brooches (BroochItem).
public class BroochChallenge : LevelChallenge
{
    protected override int Target
    {
        get { return LevelManager.Instance.TargetBroochesCount; }
    }

    protected override Events? CollectedEvent
    {
        get { return Events.BroochCollected; }
    }
}
