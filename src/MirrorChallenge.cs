using UnityEngine;

// "Break all the mirrors": counts the broken mirrors. An item that comes to rest on a mirror breaks it when their
// colours match or the mirror is universal (MirrorItem.Break).
public class MirrorChallenge : LevelChallenge
{
    protected override int Target
    {
        get { return LevelManager.Instance.ClearAllMirrors ? LevelManager.Instance.TargetMirrorsCount : 0; }
    }

    protected override Events? CollectedEvent
    {
        get { return Events.MirrorCollected; }
    }

    private void Update()
    {
        LevelGrid grid = LevelManager.Instance.Grid;
        for (int i = 0; i < grid.Count; i++)
        {
            MirrorItem mirror = grid[i].GetCellItem<MirrorItem>();
            LinkableItem item = mirror != null ? grid[i].GetCellItem<LinkableItem>() : null;
            if (item != null && mirror.IsIdle() && item.IsIdle())
            {
                mirror.Break(item);
            }
        }
    }
}
