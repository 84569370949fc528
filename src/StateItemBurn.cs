using UnityEngine;

// A linked item burns: a colour-linked one loses its colour, a symbol-linked one its symbol. The kind is read on
// entering, as the group's other items drop their links to this one while they burn.
public class StateItemBurn : StateBehaviour
{
    [SerializeField]
    private float m_time = 0.25f;

    protected override void OnEnter(FSM.State state)
    {
        LinkableItem item = (LinkableItem)Item;
        bool isColor = item.HasColorLinks();
        LeanTween.delayedCall(item.gameObject, m_time, () =>
        {
            for (int i = 0; i < 4; i++)
            {
                Destroy(isColor ? item.GetColorLinkInDirection((LinkDirection)i) : item.GetSymbolLinkInDirection((LinkDirection)i));
            }
            if (isColor)
            {
                item.DestroyColor();
            }
            else
            {
                item.DestroySymbol();
            }
            Complete();
        });
    }
}
