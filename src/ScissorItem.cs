using System.Collections.Generic;
using UnityEngine;

// Scissors at the crossing of the diagonals between a cell and its upper-right neighbours: a diagonal link through
// them to a bomb is cut (BombItem takes no damage from it); they snip once for each item whose link they cut.
public class ScissorItem : BaseItem
{
    public void HandleLink(GameObject linkedItem, GameObject otherItem)
    {
        ItemStateParams itemParams = linkedItem.GetComponent<ItemStateParams>();
        if (!itemParams.IsScissorAnimated)
        {
            itemParams.IsScissorAnimated = true;
            GetComponent<Animator>().SetTrigger("Cut");
            Fabric.EventManager.Instance.PostEvent("Play/Game/Scissors/Cut");
        }
    }

    public override void ProcessEvent(Events eventId)
    {
    }

    public override bool IsIdle()
    {
        return true;
    }

    public override Dictionary<string, object> GetData()
    {
        return new Dictionary<string, object>();
    }

    public override void SetData(Dictionary<string, object> data)
    {
    }
}
