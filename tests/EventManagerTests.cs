using Xunit;

public class EventManagerTests
{
    [Fact]
    public void TypedEventsReachConnectedListenersUntilDisconnected()
    {
        int received = 0;
        System.Action<LivesUpdatedEvent> listener = e => received++;
        EventManager.Connect(listener);
        EventManager.SendEvent(new LivesUpdatedEvent());
        EventManager.Disconnect(listener);
        EventManager.SendEvent(new LivesUpdatedEvent());
        Assert.Equal(1, received);
    }

    [Fact]
    public void SimpleEventsReachOnlyTheirOwnId()
    {
        int ticks = 0, resets = 0;
        System.Action onTick = () => ticks++;
        System.Action onReset = () => resets++;
        EventManager.Connect(Events.BombTick, onTick);
        EventManager.Connect(Events.LevelReset, onReset);
        EventManager.SendSimpleEvent(Events.BombTick);
        EventManager.SendSimpleEvent(Events.BombTick);
        EventManager.Disconnect(Events.BombTick, onTick);
        EventManager.Disconnect(Events.LevelReset, onReset);
        EventManager.SendSimpleEvent(Events.BombTick);
        EventManager.SendSimpleEvent(Events.LevelReset);
        Assert.Equal(2, ticks);
        Assert.Equal(0, resets);
    }
}
