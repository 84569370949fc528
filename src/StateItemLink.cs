using UnityEngine;

// Links an idle item with its idle neighbours of the same colour (colour link) or symbol (symbol link).
public class StateItemLink : StateBehaviour
{
    [SerializeField]
    private GameObject m_colorLinkPrefab;
    [SerializeField]
    private GameObject m_symbolLinkPrefab;
    [SerializeField]
    private float m_time = 0.2f;

    public bool IdleToLinkStateCondition(FSM.State from, FSM.State to)
    {
        return Link((LinkableItem)Item, null);
    }

    protected override void OnEnter(FSM.State state)
    {
        Link((LinkableItem)Item, this);
        LeanTween.delayedCall(Item.gameObject, m_time, Complete);
    }

    // True when the item has a neighbour to link with; the creator (if any) makes those links.
    public static bool Link(LinkableItem item, StateItemLink creator)
    {
        if (!item.Cell)
        {
            return false;
        }
        bool found = false;
        for (int d = 0; d < 8; d++)
        {
            LinkDirection dir = (LinkDirection)d;
            GridCell cell = LevelManager.Instance.Grid.CellInDirection(item.Cell, dir);
            LinkableItem other = cell ? cell.GetCellItem<LinkableItem>() : null;
            if (other == null || !other.IsIdle())
            {
                continue;
            }
            bool isColor = item.HasColor && other.HasColor && !item.HasColorLinkInDirection(dir) && LinkableItem.CanColorLinkItems(item, other);
            bool isSymbol = item.HasSymbol && other.HasSymbol && !item.HasSymbolLinkInDirection(dir) && LinkableItem.CanSymbolLinkItems(item, other);
            found |= isColor || isSymbol;
            if (creator != null && (isColor || isSymbol))
            {
                LinkableItem owner = d < 4 ? item : other;
                LinkableItem target = d < 4 ? other : item;
                LinkDirection ownerDir = d < 4 ? dir : LevelGrid.GetOppositeLinkDirection(dir);
                if (isColor)
                {
                    owner.SetColorLink(ownerDir, creator.NewLink(creator.m_colorLinkPrefab, owner, target, ownerDir), target.gameObject);
                    target.SetColorLink(LevelGrid.GetOppositeLinkDirection(ownerDir), null, owner.gameObject);
                }
                if (isSymbol)
                {
                    owner.SetSymbolLink(ownerDir, creator.NewLink(creator.m_symbolLinkPrefab, owner, target, ownerDir), target.gameObject, 0f);
                    target.SetSymbolLink(LevelGrid.GetOppositeLinkDirection(ownerDir), null, owner.gameObject, 0f);
                }
            }
        }
        return found;
    }

    private GameObject NewLink(GameObject prefab, LinkableItem owner, LinkableItem target, LinkDirection dir)
    {
        Vector3 middle = (owner.transform.position + target.transform.position) * 0.5f;
        return (GameObject)Instantiate(prefab, middle, Quaternion.Euler(0f, 0f, 45f * (int)dir));
    }
}
