using System.Collections.Generic;
using UnityEngine;

/**
 * Base class for any puzzle item that can reside on the board.
 * Important definitions:
 * Close Block = block that stops this block (depending on the CloseCell flag) from falling
 */
public abstract class BaseItem : MonoBehaviour, IDictionarySerializable {
	public static readonly string StateNameIdle = "Idle";			// Idle state name, except from the common ones - all falling items has this state if they're idle

	#region Serialized Fields
	[SerializeField]
	private bool m_isCloseCell = true;				// a flag if this blocks other items from falling behind this item.
	[SerializeField]
	private bool m_canFall = true;					// a flag if this cell images falling when there's no block behind them
	[SerializeField]
	private bool m_canLink = true;					// a flag if this item can be linked (e.g. A link can't)
    [SerializeField]
    [Tooltip("Can break on hit the roof event")]
    private bool m_canBreak = true;                 // a flag if this item would be broken by the roof object
    [SerializeField]
    private bool m_isBooster = false;               // a flag if this item is a booster
    [SerializeField]
    private int m_layer = -1;						// the item layer/height, -1 stands for a placeholder {number}
    [SerializeField]
    private int m_hatcheryRow = -1;                 // the hatchery row and column for non clickable items (snowmen, hearts)
    [SerializeField]
    private int m_hatcheryColumn = -1;
    [SerializeField]
    private string m_dataKey;                       // can be changed only for flexible derived classes (colored things), usually will just be the reflected class name
	#endregion

	private GridCell m_cell; // my grid 

    #region Properties
    
	public GridCell Cell							{ get { return m_cell; } }
	public bool IsCloseCell							{ get { return m_isCloseCell; } }
	public bool CanFall								{ get { return m_canFall; } }
	public bool CanLink								{ get { return m_canLink; } }
    public bool CanBreak                            { get { return m_canBreak; } }
    public bool IsBooster                           { get { return m_isBooster; } }
    public int Layer                                { get { return m_layer; } }
    public int HatcheryRow                          { get { return m_hatcheryRow; } set { m_hatcheryRow = value; } }
    public int HatcheryColumn                       { get { return m_hatcheryColumn; } set { m_hatcheryColumn = value; } }
    public bool IsHatcheryItem                      { get { return m_hatcheryRow >= 0; } }

    #endregion

    protected virtual void Awake() {
		m_cell = GridCell.GetItemCell(gameObject);
		if (m_cell) {
			m_cell.AddItem(gameObject);
        }
	}

	/**
	 * Sets the cell.
	 */
	public void SetCell(GridCell cell) {
		if (m_cell) {
			m_cell.RemoveItem(gameObject);
		}
		m_cell = cell;
		if (m_cell) {
			m_cell.AddItem(gameObject);
		}
	}

	/**
	 * Add cleaning to the virtual method
	 */
	public virtual void OnDestroy() {
		if (m_cell) {
			m_cell.RemoveItem(gameObject);
			m_cell = null;
        }
	}
	

	/**
	 * Each derived class will decide how to handle events by itself.
	 */
	public abstract void ProcessEvent(Events eventId);

	/**
	 * Returns true if the item in the idle state, can be overriden for custom idle logic
	 */
	public abstract bool IsIdle();

    public abstract Dictionary<string, object> GetData();
    public abstract void SetData(Dictionary<string, object> data);


    /**
     * Some items can know what to serialize.
     * ONLY FLEXIBLE ITEMS CAN OVERRIDE THIS!
     */
    public virtual string GetDataKey() {
        return string.IsNullOrEmpty(m_dataKey) ? GetType().Name : m_dataKey;
    }
}
