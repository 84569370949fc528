/*
 * Defines the shared state and behaviour of grid items that can be joined to neighbours by a
 * colour link, a symbol link or both. Each item records the neighbour in each direction separately
 * for colour and symbol. For four of those directions it also keeps the link's visual GameObject.
 * Setting a link stores both, fires a callback and a LinkCreatedEvent. Destroying a link removes
 * the visual and then unwinds the neighbour's matching slot through the opposite direction. Colour
 * and symbol indices are resolved in Awake, where values below -1 are replaced with random ones.
 * StrokeAnimation uses the link state to trigger animations on the link visuals and the item.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class LinkableItem : ColoredBaseItem
{
    /// <summary>
    /// Serialized index meaning: below -1 asks Awake for a random symbol, -1 means no symbol, and 0
    /// or more is a concrete symbol.
    /// </summary>
    [SerializeField] protected int m_symbolIndex;
    [SerializeField] protected int m_colorIndex;
    /// <summary>
    /// Hold the serialized values as they were before Awake resolved them, so they can still be
    /// below -1; SetData overwrites them.
    /// </summary>
    protected int m_originalSymbolIndex;
    protected int m_originalColorIndex;

    /// <summary>
    /// Link visuals, four slots indexed by LinkDirection, exposed as Right, UpRight, Up and UpLeft;
    /// directions from 4 upward get no visual slot here.
    /// </summary>
    protected GameObject[] m_symbolLinks;
    protected GameObject[] m_colorLinks;
    //gameobjects of linked items
    protected GameObject[] m_symbolLinked;
    /// <summary>
    /// Eight slots, one per LinkDirection; a link recorded here is expected to be mirrored in the
    /// neighbour's slot for the opposite direction.
    /// </summary>
    protected GameObject[] m_colorLinked;
    
    /// <summary>
    /// Starts as an empty lambda so the setters can invoke it without a null check; the bool is
    /// true for colour links and false for symbol links.
    /// </summary>
    public System.Action<LinkableItem, bool> OnNewLinkCreated = (item, isColorLink) => {};

  
    public int SymbolIndex { get { return m_symbolIndex; } }
    public override int ColorIndex { get { return m_colorIndex; } }
    public int OriginalSymbolIndex { get { return m_originalSymbolIndex; } }
    public int OriginalColorIndex { get { return m_originalColorIndex; } }
    public bool HasSymbol { get { return m_symbolIndex >= 0; } }
    public bool HasColor { get { return m_colorIndex >= 0; } }
    public GameObject RightSymbolLink  { get { return m_symbolLinks[0]; } }
    public GameObject UpRightSymbolLink { get { return m_symbolLinks[1]; } }
    public GameObject UpSymbolLink  { get { return m_symbolLinks[2]; } }
    public GameObject UpLeftSymbolLink { get { return m_symbolLinks[3]; } }
    public GameObject RightColorLink  { get { return m_colorLinks[0]; } }
    public GameObject UpRightColorLink { get { return m_colorLinks[1]; } }
    public GameObject UpColorLink  { get { return m_colorLinks[2]; } }
    public GameObject UpLeftColorLink { get { return m_colorLinks[3]; } }

    public Transform DecorationTransformColor { get; set; }
    public Transform DecorationTransformSymbol { get; set; }

    /// <summary>
    /// Moves the decoration to the new parent, centres it there and forgets it, so a second call
    /// does nothing until the property is set again.
    /// </summary>
    public void ParentDecorationTransformColor(Transform newParent)
    {
        if (DecorationTransformColor != null)
        {
            DecorationTransformColor.parent = newParent;
            DecorationTransformColor.localPosition = Vector3.zero;
            DecorationTransformColor = null;
        }
    }

    public void ParentDecorationTransformSymbol(Transform newParent)
    {
        if (DecorationTransformSymbol != null)
        {
            DecorationTransformSymbol.parent = newParent;
            DecorationTransformSymbol.localPosition = Vector3.zero;
            DecorationTransformSymbol = null;
        }
    }
    
    public virtual void SetColorAndSymbol(int colorIndex, int symbolIndex)
    {
        // Feature flags override the requested values, e.g. SetColorAndSymbol(3, 2) with colour
        // disabled leaves colour -1 and symbol 2.
        m_colorIndex  = LevelManager.Instance.ItemColorEnabled  ? colorIndex : -1;
        m_symbolIndex = LevelManager.Instance.ItemSymbolEnabled ? symbolIndex : -1;
    }

    public virtual void DestroyColor()
    {
        // For each neighbour, finds the slot that points back at this object by search rather than
        // by opposite direction, and clears it before clearing our own slot.
        for (int i = 0; i < m_colorLinked.Length; ++i)
        {
            if (m_colorLinked[i] != null)
            {
                var item = m_colorLinked[i].GetComponent<LinkableItem>();
                int oppositeDirIndex = System.Array.IndexOf(item.m_colorLinked, gameObject);
                if (oppositeDirIndex >= 0)
                {
                    item.m_colorLinked[oppositeDirIndex] = null;
                }
            }

            m_colorLinked[i] = null;
        }
        // Visual link objects are only dereferenced here; this method does not call Destroy on
        // them.
        for (int i = 0; i < m_colorLinks.Length; ++i)
        {
            m_colorLinks[i] = null;
        }
        m_colorIndex = -1;
    }

    public virtual void DestroySymbol()
    {
        for (int i = 0; i < m_symbolLinked.Length; ++i)
        {
            if (m_symbolLinked[i] != null)
            {
                var item = m_symbolLinked[i].GetComponent<LinkableItem>();
                int oppositeDirIndex = System.Array.IndexOf(item.m_symbolLinked, gameObject);
                if (oppositeDirIndex >= 0)
                {
                    item.m_symbolLinked[oppositeDirIndex] = null;
                }
            }
            m_symbolLinked[i] = null;
        }
        for (int i = 0; i < m_symbolLinks.Length; ++i)
        {
            m_symbolLinks[i] = null;
        }
        m_symbolIndex = -1;
    }

    public virtual void SetSymbolLink(LinkDirection dir, GameObject newLink, GameObject linkTarget, float spriteDelay)
    {
        // Evaluated before the slot is filled, so the event reports whether this is the item's
        // first symbol link.
        var isFirstLink = !HasSymbolLinks();

        // Only directions 0 to 3 store and re-parent the visual; for higher directions newLink is
        // not touched and only the neighbour is recorded.
        if ((int)dir < m_symbolLinks.Length)
        {
            m_symbolLinks[(int)dir] = newLink;
            newLink.transform.parent = transform;
            newLink.name = dir.ToString();
        }
        m_symbolLinked[(int)dir] = linkTarget;

        OnNewLinkCreated(this, false);
        EventManager.SendEvent(new LinkCreatedEvent(this, false, isFirstLink));
    }

    public virtual void SetColorLink(LinkDirection dir, GameObject newLink, GameObject linkTarget)
    {
        var isFirstLink = !HasColorLinks();

        if ((int)dir < m_colorLinks.Length)
        {
            m_colorLinks[(int)dir] = newLink;
            newLink.transform.parent = transform;
            newLink.name = dir.ToString();
        }
        m_colorLinked[(int)dir] = linkTarget;

        OnNewLinkCreated(this, true);
        EventManager.SendEvent(new LinkCreatedEvent(this, true, isFirstLink));
    }

    public virtual bool CanColorLink(int otherColorIndex)
    { 
        // Plain equality, so two items that both have colour -1 also compare as linkable here.
        return m_colorIndex == otherColorIndex; 
    }

    public virtual bool CanSymbolLink(int otherSymbolIndex)
    { 
        return m_symbolIndex == otherSymbolIndex; 
    }

    public virtual void DestroyColorLink(LinkDirection dir)
    {
        // Destroy the visual only where this item has a slot for that direction.
        if ((int)dir < m_colorLinks.Length && m_colorLinks[(int)dir] != null)
        {
            Destroy(m_colorLinks[(int)dir]);
            m_colorLinks[(int)dir] = null;
        }

        // The slot is cleared before recursing, so when the neighbour calls back with the opposite
        // direction it finds null here and the recursion stops after one round trip.
        if (m_colorLinked[(int)dir] != null)
        {
            var otherItem = m_colorLinked[(int)dir];
            m_colorLinked[(int)dir] = null;
            otherItem.GetComponent<LinkableItem>().DestroyColorLink(LevelGrid.GetOppositeLinkDirection(dir));
        }
    }

    public virtual void DestroySymbolLink(LinkDirection dir)
    {
        if ((int)dir < m_symbolLinks.Length && m_symbolLinks[(int)dir] != null)
        {
            Destroy(m_symbolLinks[(int)dir]);
            m_symbolLinks[(int)dir] = null;
        }

        if (m_symbolLinked[(int)dir] != null)
        {
            var otherItem = m_symbolLinked[(int)dir];
            m_symbolLinked[(int)dir] = null;
            otherItem.GetComponent<LinkableItem>().DestroySymbolLink(LevelGrid.GetOppositeLinkDirection(dir));
        }

    }

    public static bool CanColorLinkItems(LinkableItem a, LinkableItem b)
    {
        // Checked from both sides because CanColorLink is virtual, so either item's own rule may
        // accept the other.
        return a.CanColorLink(b.ColorIndex)
                || b.CanColorLink(a.ColorIndex);
    }

    public static bool CanSymbolLinkItems(LinkableItem a, LinkableItem b)
    {
        return a.CanSymbolLink(b.SymbolIndex)
                || b.CanSymbolLink(a.SymbolIndex);
    }

    protected override void Awake()
    {
        base.Awake();

        // Eight neighbour slots per channel but only four visual slots.
        m_symbolLinked = new GameObject[8];
        m_colorLinked = new GameObject[8];
        m_symbolLinks = new GameObject[4];
        m_colorLinks = new GameObject[4];

        // Captured before randomization, so a serialized -2 stays -2 in the original copy while
        // the live index gets a random value.
        m_originalColorIndex = m_colorIndex;
        m_originalSymbolIndex = m_symbolIndex;

        // Only values below -1 are randomized; -1 passes through and means no colour.
        int colorIndex = (m_colorIndex < -1) ? LevelManager.Instance.GetRandomColor() : m_colorIndex;
        int symbolIndex = (m_symbolIndex < -1) ? LevelManager.Instance.GetRandomSymbol() : m_symbolIndex;
        SetColorAndSymbol(colorIndex, symbolIndex);
    }
   
    public bool HasLinkInDirection(LinkDirection dir)
    {
        return m_symbolLinked[(int)dir] != null || m_colorLinked[(int)dir] != null;
    }

    public bool HasColorLinkInDirection(LinkDirection dir)
    {
        return m_colorLinked[(int)dir] != null;
    }

    public bool HasSymbolLinkInDirection(LinkDirection dir)
    {
        return m_symbolLinked[(int)dir] != null;
    }

    public bool HasLinks()
    {
        return HasSymbolLinks() || HasColorLinks();
    }

    public GameObject GetColorLinkInDirection(LinkDirection dir)
    {
        // Returns null for directions 4 and up, which have no visual slot, even when a neighbour
        // is linked there.
        return ((int)dir < m_colorLinks.Length) ? m_colorLinks[(int)dir] : null;
    }

    public GameObject GetSymbolLinkInDirection(LinkDirection dir)
    {
        return ((int)dir < m_symbolLinks.Length) ? m_symbolLinks[(int)dir] : null;
    }

    public GameObject GetItemColorLinkedInDirection(LinkDirection dir)
    {
        return m_colorLinked[(int)dir];
    }

    /// <summary>
    /// Scans the neighbour slots, not the visuals, so a link recorded only in directions 4 to 7
    /// still counts.
    /// </summary>
    public bool HasSymbolLinks()
    {
        foreach (var l in m_symbolLinked)
        {
            if (l != null)
            {
                return true;
            }
        }
        return false;
    }

    public bool HasColorLinks()
    {
        foreach (var l in m_colorLinked)
        {
            if (l != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Saves the live indices after randomization and feature flags, not the serialized ones.
    /// </summary>
    public override Dictionary<string, object> GetData()
    {
        var data = new Dictionary<string, object>();
        data.Add("ColorIndex", m_colorIndex);
        data.Add("SymbolIndex", m_symbolIndex);
        return data;
    }

    public override void SetData(Dictionary<string, object> data)
    {
        // The casts need the values to be boxed ints; only the original copies are updated, and
        // the live indices are left as they are.
        int colorIndex = (int)data["ColorIndex"];
        int symbolIndex = (int)data["SymbolIndex"];
        m_originalColorIndex = colorIndex;
        m_originalSymbolIndex = symbolIndex;
    }
    public virtual void StrokeAnimation()
    {
        // The item's own Animator is assumed to exist whenever a trigger is set on it below.
        Animator itemPlayAnim = GetComponent<Animator>();

        if (HasColor)
        {
            bool isAnyColorLinkStroked = false;
            for (int i = 0; i < m_colorLinks.Length; ++i)
            {
                // Unity's implicit bool check, so a destroyed link object also counts as absent.
                if (m_colorLinks[i])
                {
                    isAnyColorLinkStroked = true;
                    Animator linkAnim = m_colorLinks[i].GetComponent<Animator>();
                    if (linkAnim)
                    {
                        linkAnim.SetTrigger("Stroke");
                    }
                }
            }

            // Both branches set the same trigger, so StrokeBack fires whenever a colour visual or
            // any colour neighbour exists.
            if(isAnyColorLinkStroked)
            {
                itemPlayAnim.SetTrigger("StrokeBack");
            }
            else if(HasColorLinks())
            {
                itemPlayAnim.SetTrigger("StrokeBack");
            }

        }


        if (HasSymbol)
        {
            bool isAnySymbolStroked = false;
            for (int i = 0; i < m_symbolLinks.Length; ++i)
            {
                if (m_symbolLinks[i])
                {
                    isAnySymbolStroked = true;
                    Animator linkAnim = m_symbolLinks[i].GetComponent<Animator>();
                    if (linkAnim)
                    {
                        linkAnim.SetTrigger("Stroke");
                    }
                }
            }

            // As with colour, StrokeSymbol fires if any symbol visual or any symbol neighbour
            // exists.
            if(isAnySymbolStroked)
            {
                itemPlayAnim.SetTrigger("StrokeSymbol");
            }
            else if (HasSymbolLinks())
            {
                itemPlayAnim.SetTrigger("StrokeSymbol");
            }

        }

    }
}
