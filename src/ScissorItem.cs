using System;
using System.Collections.Generic;
using UnityEngine;

// Sits where two diagonal links cross; a link through it is cut.
public class ScissorItem : BaseItem
{
    public void HandleLink(GameObject linkedItem, GameObject otherItem)
    {
        throw new NotImplementedException();
    }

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
