using System;
using System.Collections.Generic;
using UnityEngine;

// Reports the burned groups of a turn: Before, then per group its items, the group and its dropped item, then After.
public class ModifiedItemGroupsProcessor : MonoBehaviour
{
    public event Action OnBeforeProcessing;
    public event Action<LinkableItem> OnItemInGroup;
    public event Action<int> OnGroup;
    public event Action<int, int> OnDroppedItemInGroup;
    public event Action OnAfterProcessing;

    public void Process(List<List<LinkableItem>> groups, BaseItem droppedItem)
    {
        if (OnBeforeProcessing != null)
        {
            OnBeforeProcessing();
        }
        LevelGrid grid = LevelManager.Instance.Grid;
        foreach (List<LinkableItem> group in groups)
        {
            foreach (LinkableItem item in group)
            {
                if (OnItemInGroup != null)
                {
                    OnItemInGroup(item);
                }
            }
            if (OnGroup != null)
            {
                OnGroup(group.Count);
            }
            if (droppedItem != null && group.Contains(droppedItem as LinkableItem) && OnDroppedItemInGroup != null)
            {
                OnDroppedItemInGroup(droppedItem.Cell.Row * grid.Width + droppedItem.Cell.Column, group.Count);
            }
        }
        if (OnAfterProcessing != null)
        {
            OnAfterProcessing();
        }
    }
}
