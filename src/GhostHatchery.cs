/*
 * Keeps an editable template of preview items stored as rows of "CellN" objects under
 * m_cellsGroup. At play time it turns one template row at a time into ghost previews above the
 * level grid, and these later drop in as real items. GetData and SetData save the template as a
 * flat array of per-cell dictionaries and rebuild it from that array. GenerateNewRow copies the
 * current template row into m_ghostItems, one entry per grid column, and animates the ghosts in.
 * DropItems then uses up those entries, spawning a SimpleItem in each column that still has room,
 * and Reset clears the ghosts and starts over from the first template row.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostHatchery : MonoBehaviour, IDictionarySerializable {
	[SerializeField][Header("References")]private LevelGrid m_grid = null;
	[SerializeField]private GameObject m_ghostItemPrefab;
	[SerializeField]private Transform m_cellsGroup;
	[SerializeField]private Transform m_mask;

	[HideInInspector]
	[SerializeField]private int m_width;
	[HideInInspector]
	[SerializeField]private int m_height;

	public LevelGrid Grid { get { return m_grid; } }
	public GameObject GhostItemPrefab { get { return m_ghostItemPrefab; } }

	public int Width { get{ return m_width; } set{ m_width = value; } }
	public int Height { get{ return m_height; } set{ m_height = value; } }

	private GhostItem[] m_ghostItems;
	/// <summary>
	/// Template row read by the next GenerateNewRow. It stops at the last row, so that row repeats
	/// once reached.
	/// </summary>
	private int m_currentRow;

	public void Awake() {
		// At play time the template cells only supply data, so they are hidden.
		m_cellsGroup.gameObject.SetActive(false);

		Vector3 maskPos = m_mask.position;
		// Aligns the mask's height with the center of the grid's top row and keeps its x and z.
		maskPos.y = m_grid.GetCellCenter(0, m_grid.Height - 1).y;
		m_mask.position = maskPos;
	}

	public void Reset() {
		// This also cancels pending DropItems calls, because they are registered on this object.
		LeanTween.cancel(gameObject);

		// Only children carrying a GhostItem are removed; other children of this object stay.
		transform.DestroyAllChildren(false, x => x.GetComponent<GhostItem>() != null);
		m_ghostItems = null;
		m_currentRow = 0;
	}

	public void GenerateNewRow() {
		transform.DestroyAllChildren(false, x => x.GetComponent<GhostItem>() != null);

		// The array is reused unless the grid width has changed.
		if(m_ghostItems == null || m_ghostItems.Length != m_grid.Width) {
			m_ghostItems = new GhostItem[m_grid.Width];
		}

		// Counts only spawned ghosts, so the third ghost starts 2 * 0.15 = 0.3 s after the first,
		// whatever columns lie between them.
		int delayCoeff = 0;
		float delay = 0.15f;
		float animTime = 1f/2f;

		Transform cellRow = m_cellsGroup.GetChild(m_currentRow);
		for(int c = 0; c < m_grid.Width; c++) {
			// A negative result skips the column and clears its entry, so DropItems ignores it.
			if(m_grid.GetTopOpenRow(c) >= 0) {
				Transform cell = cellRow.FindChild("Cell" + c);
				if(cell) {
					Transform ghostItem = cell.childCount > 0 ? cell.GetChild(0) : null;
					if(ghostItem) {
						GhostItem originalGhostItem = ghostItem.GetComponent<GhostItem>();
						
						Vector3 genPos = m_grid.GetCellCenter(c, m_grid.Height - 1); 
						// Keeps the prefab's own depth instead of the grid's.
						genPos.z = m_ghostItemPrefab.transform.position.z;
						GameObject ghostItemGO = (GameObject)Instantiate(m_ghostItemPrefab, genPos, Quaternion.identity);
						ghostItemGO.transform.parent = transform;
						ghostItemGO.name = "GhostItem" + c;
						
						m_ghostItems[c] = ghostItemGO.GetComponent<GhostItem>();
						m_ghostItems[c].SetColorAndSymbol(originalGhostItem.ColorIndex, originalGhostItem.SymbolIndex);
						// Rises half a cell over half a second and overshoots slightly with
						// easeOutBack.
						LeanTween.move(ghostItemGO, genPos + Vector3.up * m_grid.CellSize*0.5f, animTime).setDelay(delayCoeff * delay).setEase(LeanTweenType.easeOutBack);
						
						delayCoeff++;
					}
				}
			} else {
				m_ghostItems[c] = null;
			}
		}

		// With Height 3 the rows are used in the order 0, 1, 2, 2, 2 and so on.
		if(m_currentRow < m_height - 1) {
			m_currentRow++;
		}
	}

	public void DropItems() {
		LevelGrid grid = LevelManager.Instance.Grid;
		int delayCoeff = 0;
		float delay = 0.1f;
		if (m_ghostItems != null) {
			for (int c = 0; c < m_ghostItems.Length; c++) {
				GhostItem ghostItem = m_ghostItems [c];
				if (ghostItem != null) {
					int topOpenRow = grid.GetTopOpenRow (c);
					if (topOpenRow >= 0) {
						// Spawns half a cell above the top cell, where the ghost finished its
						// rise.
						Vector3 genPos = LevelManager.Instance.Grid.GetCellCenter (c, grid.Height - 1) + Vector3.up * grid.CellSize * 0.5f;
						GameObject newItemGO = (GameObject)Instantiate (PuzzleData.Instance.m_simpleItemPrefab, genPos, Quaternion.identity);
						
						SimpleItem item = newItemGO.GetComponent<SimpleItem>();
						item.SetColorAndSymbol(ghostItem.ColorIndex, ghostItem.SymbolIndex);
						// The cell is assigned at once, while the item stays hidden until its
						// delayed turn.
						item.SetCell (grid [c, topOpenRow]);
						item.gameObject.SetActive (false);
						
						// Staggered by 0.1 s per ghost. The closure holds its own item and ghost,
						// so clearing the array slot below does not affect it. If the item was
						// destroyed first, Unity's object test skips the work.
						LeanTween.delayedCall (gameObject, delayCoeff * delay, () => {
							if (item) {
								item.gameObject.SetActive (true);
								item.ProcessEvent (Events.DragItem);
								item.ProcessEvent (Events.ItemDropped);
								if (ghostItem) {
									Destroy (ghostItem.gameObject);
								}
							}
						});
					} else {
						// The column filled after the ghost appeared, so the ghost fades out and
						// is destroyed 0.1 s after the fade ends.
						float hideTime = 0.4f;
						m_ghostItems [c].HideAnimation (hideTime);
						Destroy (m_ghostItems [c].gameObject, hideTime + 0.1f);
					}
					// Counts in both branches, so full columns still take a delay slot.
					delayCoeff++;
					m_ghostItems [c] = null;
				}
			}
		}
	}

	/// <summary>
	/// Layout is "Width", "Height" and "Items", where Items is a flat array indexed r * Width + c;
	/// with Width 7, row 1 column 2 is entry 9. An empty cell stores an empty dictionary.
	/// </summary>
	public Dictionary<string, object> GetData() {
		Dictionary<string, object> data = new Dictionary<string, object>();

		data.Add("Width", m_width);
		data.Add("Height", m_height);
		data.Add("Items", GetCellsData());

		return data;
	}

	public string GetDataKey() {
		return GetType().Name;
	}

	public void SetData(Dictionary<string, object> data) {
		if(data == null) {
			// Without saved data, the template is one empty row as wide as the level grid.
			m_width = m_grid.Width;
			m_height = 1;
			InitGridCells();
		} else {
			
			// The casts need the exact stored types: ints for the sizes and an array of
			// dictionaries for the items.
			m_width = (int)data["Width"];
			m_height = (int)data["Height"];
			
			Dictionary<string, object>[] itemsData = (Dictionary<string, object>[])data["Items"];
			InitGridCells();
			SetCellsData(itemsData);
		}
	}

	private Dictionary<string, object>[] GetCellsData() {
		Dictionary<string, object>[] cellsData = new Dictionary<string, object>[m_width*m_height];
		
		for (int r = 0; r < m_height; r++) {
			Transform cellRow = m_cellsGroup.GetChild(r);
			for (int c = 0; c < m_width; c++) {
				Dictionary<string, object> cellData = cellsData[r * m_width + c] = new Dictionary<string, object>();
				Transform cell = cellRow.FindChild("Cell" + c);
				if(cell.childCount > 0) {
					GhostItem ghostItem = cell.GetChild(0).GetComponent<GhostItem>();
					cellData.Add("Color", ghostItem.ColorIndex);
					cellData.Add("Symbol", ghostItem.SymbolIndex);
				}
			}
		}
		
		return cellsData;
	}

	public void InitGridCells() {
		m_cellsGroup.DestroyAllChildren(true);
		for (int r= 0; r < m_height; r++) {
			InsertEmptyRow(r);
		}
	}

	public void InsertEmptyRow(int rowIndex) {
		float cellSize = m_grid.CellSize;
		GameObject cellRow = new GameObject("row");
		
		cellRow.transform.parent = m_cellsGroup;
		cellRow.transform.localPosition = Vector3.zero;
		// Rows are found by sibling order with GetChild, so this index keeps row r at child r.
		cellRow.transform.SetSiblingIndex(rowIndex);
		
		for (int c = 0; c < m_width; c++) {
			GameObject cell = new GameObject("Cell" + c);
			cell.transform.parent = cellRow.transform;
			// Cell centers sit at (c + 0.5, rowIndex + 0.5) cell sizes along this object's right
			// and up axes; with size 1, column 2 of row 0 is at (2.5, 0.5).
			cell.transform.localPosition = Vector3.zero + transform.right * (c * cellSize + cellSize / 2) + transform.up * (rowIndex * cellSize + cellSize / 2);
		}
	}

	private Dictionary<string, object>[] SetCellsData(Dictionary<string, object>[] cells) {
		for (int r = 0; r < m_height; r++) {
			Transform cellRow = m_cellsGroup.GetChild(r);
			for (int c = 0; c < m_width; c++) {
				Dictionary<string, object> cell = cells[r * m_width + c];
				Transform cellGO = cellRow.FindChild("Cell" + c);

				// Only cells with saved Color and Symbol get a ghost; empty dictionaries are
				// skipped.
				if(cellGO && cell.Count > 0) {
					GameObject ghostItemGo = (GameObject)Instantiate(m_ghostItemPrefab);
					GhostItem item = ghostItemGo.GetComponent<GhostItem>();
					item.transform.parent = cellGO;
					item.transform.localPosition = Vector3.zero;
					// Stores only the indices; the sprites are not updated here.
					item.SetColorAndSymbolDataOnly((int)cell["Color"], (int)cell["Symbol"]);
				}
			}
		}
		
		return cells;
	} 
}
