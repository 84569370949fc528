using UnityEngine;

// Prismatic: the first queued item is swapped for a prismatic one.
public class PrismaticBooster : BoosterBase
{
    public override bool CanUseBooster()
    {
        TurnQueue queue = LevelManager.Instance.TurnQueue;
        return base.CanUseBooster() && queue.Items.Count > 0 && !(queue.Items[0] is PrismaticItem);
    }

    public override void UseBooster()
    {
        TurnQueue queue = LevelManager.Instance.TurnQueue;
        GameObject go = (GameObject)Instantiate(PuzzleData.Instance.GetItemPrefab(typeof(PrismaticItem).Name));
        go.transform.parent = queue.transform;
        Destroy(queue.Items[0].gameObject);
        queue.Items[0] = go.GetComponent<BaseItem>();
        queue.Arrange();
        queue.Items[0].ProcessEvent(Events.FirstItemInQueue);
        SpendIfCancelable();
    }
}
