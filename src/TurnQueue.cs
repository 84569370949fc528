using System.Collections.Generic;
using UnityEngine;

// The items waiting to be dropped, first one first.
public class TurnQueue : MonoBehaviour
{
    private List<BaseItem> m_items = new List<BaseItem>();

    public List<BaseItem> Items { get { return m_items; } }
}
