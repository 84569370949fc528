using System.Collections.Generic;
using Xunit;

public class FsmTests
{
    [Fact]
    public void ConditionTransitionsAlternateLikeFsmTest()
    {
        var fsm = new FSM();
        var entered = new List<string>();
        var endTurn = new FSM.State { name = "EndTurn", onEnter = s => entered.Add(s.name) };
        var disappear = new FSM.State { name = "Disapear", onEnter = s => entered.Add(s.name) };
        endTurn.AddTransition(new FSM.Transition { condition = (f, t) => true, to = disappear });
        disappear.AddTransition(new FSM.Transition { condition = (f, t) => true, to = endTurn });

        fsm.Start(endTurn, null);
        fsm.Update();
        fsm.Update();

        Assert.Equal(new[] { "EndTurn", "Disapear", "EndTurn" }, entered);
        Assert.Equal("EndTurn", fsm.CurrentStateName);
    }

    [Fact]
    public void EventsMoveOnlyOnTheirOwnIdAndAnyStateWins()
    {
        var fsm = new FSM();
        var idle = new FSM.State { name = "Idle" };
        var fall = new FSM.State { name = "Fall" };
        var burn = new FSM.State { name = "Burn" };
        idle.AddTransition(new FSM.Transition { processEvent = e => e == Events.FallItem, to = fall });
        fsm.AnyState.AddTransition(new FSM.Transition { processEvent = e => e == Events.BurnItem, to = burn });
        fsm.Start(idle, null);

        fsm.ProcessEvent(Events.DragItem);
        Assert.Equal("Idle", fsm.CurrentStateName);
        fsm.ProcessEvent(Events.FallItem);
        Assert.Equal("Fall", fsm.CurrentStateName);
        fsm.ProcessEvent(Events.BurnItem);
        Assert.Equal("Burn", fsm.CurrentStateName);
        Assert.True(fsm.IsCurrent(burn));
    }

    [Fact]
    public void ExitRunsBeforeTheNextStateEnters()
    {
        var fsm = new FSM();
        var log = new List<string>();
        var a = new FSM.State { name = "A", onExit = s => log.Add("exit A"), onUpdate = s => log.Add("update A") };
        var b = new FSM.State { name = "B", onEnter = s => log.Add("enter B") };
        a.AddTransition(new FSM.Transition { condition = (f, t) => f == a && t == b, to = b });
        fsm.Start(a, null);
        fsm.Update();
        Assert.Equal(new[] { "update A", "exit A", "enter B" }, log);
    }
}
