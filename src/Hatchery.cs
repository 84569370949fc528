/*
 * Spawns new items above the level grid by copying hidden template rows of cells that hold baked
 * items. Reset destroys earlier spawns and builds two rows, and each HandleMoveUpItems call sends
 * the move-up event to the active children before building one more row. Per-row repeat rates
 * choose which template row is copied on each turn. Items whose color or symbol index is -2 get a
 * random allowed value that differs from their left and right neighbors. GetData and SetData save
 * and rebuild the template cells, height and repeat rates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;

/**
 * The renewal mechanism. Plants new items from beyond the upper edge of the screen.
 */
public class Hatchery : MonoBehaviour, IDictionarySerializable {
	public LevelGrid m_grid;                      // the level grid
	public GameObject m_itemPrefab;				  // an item prefab

    private int m_currentTurnIndex;               // holds the current turn index, used to get a correct repeat rate and alternate items appropriately.
    private int[] m_colorsOrSymbols;              // holds colors or symbols index for fast calculations

    public bool m_generateNotMatching = true;               // flag for generating non matching items (currently used in hardMode only)
    /// <summary>
    /// Spawned items in creation order. It also holds a null entry for each template cell without
    /// an item, so readers skip nulls.
    /// </summary>
    private List<BaseItem> m_allBakedItems = new List<BaseItem>();	// all of the hatchery item that are baked at the level just to be here

	/// <summary>
	/// One entry per template row, giving how many consecutive turns that row is copied before the
	/// next one takes over.
	/// </summary>
	public List<int> m_repeatRates = new List<int>();			// repeat rate for each row

	private void Start() {
		Reset();
	}

	/**
	 * Resets the hatchery.
	 */
	public void Reset() {
		// Deactivate all of the row childs
		foreach (Transform row in transform) {
			// Template cells are shown only briefly while a row is copied, so they start hidden.
			row.gameObject.SetActive(false);
		}

        m_currentTurnIndex = 0;

        // remove existing baked items
        for (int i = 0; i < m_allBakedItems.Count; i++) {
            // An entry can be null if it was added for an empty template cell or its object has
            // already been destroyed.
            if (m_allBakedItems[i] != null) {
                DestroyImmediate(m_allBakedItems[i].gameObject);
            }
        }
        m_allBakedItems.Clear();

		// initiate the two first rows
		CreateRowOfItems();
		// The first call runs at turn 0 and places its items at HatcheryRow 0. The second runs at
		// turn 1 and places them one row higher, at HatcheryRow 1.
		CreateRowOfItems();
	}

	/**
	 * Returns true if the next row is empty
	 */
	public bool IsNextRowEmpty() {
		// Only spawned items at HatcheryRow 0 count, checked once per column of the level's grid.
		for (int i = 0; i < LevelManager.Instance.Grid.Width; i++) {
			if (HasItemAtColumn(i)) {
				return false;
			}
		}
		return true;
	}


    public bool HasItemAtColumn(int col) {
        // in practice i don't have to iterate through all allBakedItems...
        for (int i = 0; i < m_allBakedItems.Count; i++) {
            if (m_allBakedItems[i] != null && m_allBakedItems[i].HatcheryColumn == col && m_allBakedItems[i].HatcheryRow == 0) {
                return true;
            }
        }
        return false;
    }

    public List<BaseItem> GetNextRow() {
        List<BaseItem> items = new List<BaseItem>();
        for (int i = 0; i < m_allBakedItems.Count; i++) {
            if (m_allBakedItems[i] != null && m_allBakedItems[i].HatcheryRow == 0) {
                items.Add(m_allBakedItems[i]);
            }
        }
        return items;
    }

    public int m_height = 2; // used by editor

    #region Properties

    public int Height {
        get {
            return m_height; 
        }
        set {
            // Clamped to at least one row. Writing m_height directly skips this clamp.
            m_height = Mathf.Max(1, value);
        }
    }
    #endregion


    public void SetRepeatRate(int row, int rate) {
        if (row >= 0 && row < m_repeatRates.Count) {
            m_repeatRates[row] = rate;
        }
    }

    public int GetRepeatRate(int row) {
        // List.Insert accepts only an index up to Count, so this can add only the row just past
        // the end. Callers must ask for rows in order.
        if (row >= m_repeatRates.Count) {
            m_repeatRates.Insert(row, 1);
        }
        return m_repeatRates[row];
    }

    public void RefreshRepeatRates() {
        m_repeatRates = new List<int>();
        // Every row gets rate 1, so rows are copied one turn each.
        for (int i = 0; i < Height; i++) {
            m_repeatRates.Add(1);
        }
    }

    private void CreateRowOfItems() {
		int level = m_grid.Width;
        float cellSize = m_grid.CellSize;

        // choose a children each time
        int index = Height - 1;
        int repeatTotal = 0;
        for (int i = 0; i < m_repeatRates.Count; i++) {
            repeatTotal += m_repeatRates[i];
            // Example with rates [2,1]: turns 0 and 1 copy row 0 (0 and 1 are below 2), and turn 2
            // copies row 1 (below 3). Turn 3 matches no row and keeps the default, Height-1.
            if (m_currentTurnIndex < repeatTotal) {
                index = i;
                break;
            }
        }
		// instantiate the row
        List<BaseItem> children = new List<BaseItem>();
        for (int i = 0; i < level; i++) {
            // Template cells are looked up as "Cell{row}-{column}". A cell is activated before
            // GetComponentInChildren because that call skips inactive objects by default.
            Transform childA = transform.FindChild("Cell" + index + "-" + i);
            if (childA) {
                childA.gameObject.SetActive(true);
				children.Add(childA.GetComponentInChildren<BaseItem>());
			}
        }

        for (int i = 0; i < children.Count; i++) {
            BaseItem bakedItem = children[i];
            // Children holds only the cells that were found, so its index can differ from the
            // column. The column is taken from the template item instead.
            LinkableItem bakedLinkableItem = bakedItem as LinkableItem;
            BaseItem instantiatedItem = null;
            if (bakedItem != null) {
                // Only the very first row goes to HatcheryRow 0. Every later row is placed at row
                // 1.
                int offset = m_currentTurnIndex >= 1 ? 1 : 0;
                // The vertical term works out to +0.5 cell for offset 0 and +1.5 cells for offset
                // 1. Example with cellSize 1 and column 2: the item sits at (2.5, 1.5) relative to
                // the hatchery when offset is 1.
                Vector3 position = transform.position + (transform.right * (i * cellSize + cellSize * 0.5f)) - (transform.up * ((-offset - 1) * cellSize + cellSize * 0.5f));
                GameObject instantiatedPrefab = PuzzleData.Instance.GetItemPrefab(bakedItem.GetDataKey());
                GameObject itemGameObject = (GameObject) Instantiate(instantiatedPrefab, position, Quaternion.identity);
                itemGameObject.transform.parent = transform;
                instantiatedItem = itemGameObject.GetComponent<BaseItem>();
                instantiatedItem.HatcheryRow = offset;
                instantiatedItem.HatcheryColumn = bakedItem.HatcheryColumn;
                // The new item takes the template's data, with any random markers replaced below.
                Dictionary<string, object> data = bakedItem.GetData();

                // this is where we handle NOT generating matching items since items that need to be generated aren't always colored or linkable (colorful hearts, star etc.)
                int oldColorIndex = bakedLinkableItem ? bakedLinkableItem.OriginalColorIndex : (data.ContainsKey("ColorIndex") ? (int)data["ColorIndex"] : -1);
                int oldSymbolIndex = bakedLinkableItem ? bakedLinkableItem.OriginalSymbolIndex : (data.ContainsKey("SymbolIndex") ? (int)data["SymbolIndex"] : -1);

                if (m_generateNotMatching) {
                    // if its going to be that type of item
                    BaseItem leftHatcheryItem = i > 0 ? m_allBakedItems[m_allBakedItems.Count - 1] : null;
                    BaseItem rightHatcheryItem = i < children.Count - 1 ? children[i + 1] : null;
                    // I know it's a pain to read this
                    int leftHatcheryItemColorIndex = leftHatcheryItem != null && leftHatcheryItem is ColoredBaseItem ? (leftHatcheryItem as ColoredBaseItem).ColorIndex : -1;
                    int leftHatcheryItemSymbolIndex = leftHatcheryItem != null && leftHatcheryItem is LinkableItem ? (leftHatcheryItem as LinkableItem).SymbolIndex : -1;

                    int rightHatcheryItemColorIndex = rightHatcheryItem != null && rightHatcheryItem is ColoredBaseItem ? (rightHatcheryItem as ColoredBaseItem).ColorIndex : -1;
                    int rightHatcheryItemSymbolIndex = rightHatcheryItem != null && rightHatcheryItem is LinkableItem ? (rightHatcheryItem as LinkableItem).SymbolIndex : -1;


                    if (oldColorIndex == -2) {
                        oldColorIndex = GetRandomColorOrSymbolIndex(true, leftHatcheryItemColorIndex, rightHatcheryItemColorIndex);
                        // The new value is written back only if the data already carries that key.
                        if (data.ContainsKey("ColorIndex")) {
                            data["ColorIndex"] = oldColorIndex;
                        }
                    }
                    if (oldSymbolIndex == -2) {
                        oldSymbolIndex = GetRandomColorOrSymbolIndex(false, leftHatcheryItemSymbolIndex, rightHatcheryItemSymbolIndex);
                        if (data.ContainsKey("SymbolIndex")) {
                            data["SymbolIndex"] = oldSymbolIndex;
                        }
                    }
                }
                instantiatedItem.SetData(data);
            }
            // doubtful if i need this list afterall... but I'll leave it worth the price for the moment
            m_allBakedItems.Add(instantiatedItem);
        }

		// hide children
		for (int i = 0; i < level; i++) {
			// Template cells are hidden again, so SendEventsToAllItems reaches only spawned items.
			Transform childA = transform.FindChild("Cell" + index + "-" + i);
			if (childA) {
				childA.gameObject.SetActive(false);
			}
        }
        // This turn count drives both the template row choice and the offset on the next call.
        m_currentTurnIndex++;
	}


    /// <summary>
    /// Picks a value from the allowed colors or symbols in ColorsAndSymbolsConfig, excluding the
    /// two given values.
    /// </summary>
    public int GetRandomColorOrSymbolIndex(bool isColor, int exception1, int exception2) {
        ColorsAndSymbolsConfig config = LevelManager.Instance.ColorsAndSymbolsConfig;
        if (m_colorsOrSymbols == null) {
            // The scratch buffer is sized once, to whichever is larger of the color and symbol
            // counts, and is reused on later calls.
            m_colorsOrSymbols = new int[Mathf.Max(PuzzleData.Instance.ColorsCount, PuzzleData.Instance.SymbolsCount)];
        }
        List<int> AllowedColorsOrSymbols = isColor ? config.AllowedColors : config.AllowedSymbols;
        int count = 0;
        for (int i = 0; i < AllowedColorsOrSymbols.Count; i++) {
            if (AllowedColorsOrSymbols[i] != exception1 && AllowedColorsOrSymbols[i] != exception2) {
                m_colorsOrSymbols[count++] = AllowedColorsOrSymbols[i];
            }
        }
        // Example: allowed [0,1,2] with exceptions 1 and 2 leaves [0], so the result is 0. With
        // allowed [1] and exception 1 nothing is left, so the pick falls back to the full list and
        // returns 1.
        return count >= 1 ? m_colorsOrSymbols[UnityEngine.Random.Range(0, count)] : AllowedColorsOrSymbols[UnityEngine.Random.Range(0, AllowedColorsOrSymbols.Count)];
    }

	/**
	 * Sends an event to all childs (Since all cell childs are active only if they are relevant)
	 */
	public void SendEventsToAllItems(Events eventId) {
		// Children are walked from last to first, and inactive ones such as hidden template cells
		// are skipped.
		int i = transform.childCount;
		while(--i >= 0) {
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf) {
				BaseItem item = child.GetComponentInChildren<BaseItem>();
				if (item != null) {
					item.ProcessEvent(eventId);
				}
			}
		}	
	}

	/**
	 * Sends event to move all the items up.
	 */
	public void HandleMoveUpItems() {
		SendEventsToAllItems(Events.MoveUpItem);
		// The event is sent before the new row exists, so the fresh row is not moved on the turn
		// it appears.
		CreateRowOfItems ();
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.magenta;
        LevelGrid level = m_grid;
        float cellSize = level.CellSize;
        for (int j = 0; j < level.Width; j++) {
            // The first cell center sits half a cell above the hatchery, and each further row
            // stacks one cell higher. At least one row is always drawn.
            Vector3 point = transform.position + (transform.right * (cellSize * j + cellSize / 2)) + (transform.up * (cellSize / 2));
            Gizmos.DrawWireCube(point, Vector3.one * cellSize);
            for (int i = 0; i < m_height - 1; i++) {
                point += transform.up * cellSize;
                Gizmos.DrawWireCube(point, Vector3.one * cellSize);
            }
        }
    }

    #region IDictionarySerializable implementation
    public Dictionary<string, object> GetData() {
        LevelGrid level = m_grid;
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("Height", m_height);
        // Holds the items of m_height × width cells, matching the order InstantiateGridCells
        // creates them in.
        dic.Add("Items", LevelGrid.GetItemsData(transform, m_height * level.Width, level.Width));
        dic.Add("RepeatRates", m_repeatRates);
        return dic;
    }

    public string GetDataKey() {
        return GetType().Name;
    }

    public void SetData(Dictionary<string, object> data) {
        // Old cells are removed before the height is read, because new cells are built from the
        // new height.
        RemoveGridCells(true);
        m_height = JsonReader.CoerceType<int>(data["Height"]);
        m_repeatRates = JsonReader.CoerceType<List<int>>(data["RepeatRates"]);
        InstantiateGridCells(m_grid);

        // At least one row of cells is always created, but item data is applied only when the
        // saved height is positive.
        if (m_height > 0) {
            Dictionary<string, object>[] items = (Dictionary<string, object>[])data["Items"];
            LevelGrid.InitializeWithCellsData(transform, items, m_grid.Width, m_height, true);
        }
    }

    #endregion

    private void RemoveGridCells(bool immediate) {
        foreach (Transform row in transform) {
            // Rows are activated first because GetComponentsInChildren skips inactive objects by
            // default, and Reset deactivates them.
            row.gameObject.SetActive(true);
        }
        GridCell[] gridCells = GetComponentsInChildren<GridCell>();
        foreach (GridCell gridCell in gridCells) {
            if (immediate) {
                DestroyImmediate(gridCell.gameObject);
            }
            else {
                Destroy(gridCell.gameObject);
            }
        }
    }
    private void InstantiateGridCells(LevelGrid grid) {
        for (int j = 0; j < Mathf.Max(m_height, 1); j++) {
            for (int i = 0; i < grid.Width; i++) {
                GameObject obj = (GameObject)Instantiate(PuzzleData.Instance.GetGridCellPrefab());
                // Row j sits at grid row -j-1, so the cells stack upward starting just above grid
                // row 0.
                obj.transform.position = grid.GetCellCenter(i, -j - 1);
                obj.transform.parent = transform;
                obj.GetComponent<GridCell>().Init(i, j);
            }
        }
    }

    public void SetSize(int height) {
        int i = transform.childCount;
        while(--i >= 0) {
            // Every child is destroyed, spawned items as well as template cells, before the new
            // height is applied unclamped and the repeat rates are reset to 1.
            DestroyImmediate(transform.GetChild(i).gameObject);
        }
        m_height = height;
        InstantiateGridCells(m_grid);
        RefreshRepeatRates();
    }
}
