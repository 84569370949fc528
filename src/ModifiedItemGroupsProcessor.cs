using System;
using UnityEngine;

// Reports the burned groups of a turn: Before, then per group its items, the group and its dropped item, then After.
public class ModifiedItemGroupsProcessor : MonoBehaviour
{
    public event Action OnBeforeProcessing;
    public event Action<LinkableItem> OnItemInGroup;
    public event Action<int> OnGroup;
    public event Action<int, int> OnDroppedItemInGroup;
    public event Action OnAfterProcessing;
}
