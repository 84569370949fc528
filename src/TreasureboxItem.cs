using System;
using System.Collections.Generic;

public class TreasureboxItem : BaseItem
{
    public bool IsCollected { get; private set; }

    public override void ProcessEvent(Events eventId)
    {
        throw new NotImplementedException();
    }

    public override bool IsIdle()
    {
        throw new NotImplementedException();
    }

    public override Dictionary<string, object> GetData()
    {
        throw new NotImplementedException();
    }

    public override void SetData(Dictionary<string, object> data)
    {
        throw new NotImplementedException();
    }
}
