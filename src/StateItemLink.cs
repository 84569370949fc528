using System;

public class StateItemLink : StateBehaviour
{
    public bool IdleToLinkStateCondition(FSM.State from, FSM.State to)
    {
        throw new NotImplementedException();
    }
}
