// "Collect all the brooches": counts the collected brooches (BroochItem).
public class BroochChallenge : LevelChallenge
{
    protected override int Target
    {
        get { return LevelManager.Instance.TargetBroochesCount; }
    }

    protected override void Awake()
    {
        base.Awake();
        EventManager.Connect(Events.BroochCollected, Collected);
    }

    protected override void OnDestroy()
    {
        EventManager.Disconnect(Events.BroochCollected, Collected);
        base.OnDestroy();
    }
}
