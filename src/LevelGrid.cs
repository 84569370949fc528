using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelGrid : MonoBehaviour, IDictionarySerializable
{
    private static readonly int[] s_dirColumn = { 1, 1, 0, -1, -1, -1, 0, 1 };
    private static readonly int[] s_dirRow = { 0, 1, 1, 1, 0, -1, -1, -1 };

    [SerializeField]
    private int m_width;
    [SerializeField]
    private int m_height;
    [SerializeField]
    private float m_cellSize = 1f;

    private GridCell[] m_cells = new GridCell[0];

    public int Width { get { return m_width; } }
    public int Height { get { return m_height; } }
    public int Count { get { return m_width * m_height; } }
    public float CellSize { get { return m_cellSize; } }

    public GridCell this[int column, int row]
    {
        get { return m_cells[row * m_width + column]; }
    }

    public GridCell this[int index]
    {
        get { return m_cells[index]; }
    }

    public GridCell CellInDirection(GridCell cell, LinkDirection dir)
    {
        int column = cell.Column + s_dirColumn[(int)dir];
        int row = cell.Row + s_dirRow[(int)dir];
        return column >= 0 && column < m_width && row >= 0 && row < m_height ? this[column, row] : null;
    }

    // The column under a world x (may lie outside the grid).
    public int ColumnAt(float x)
    {
        return Mathf.FloorToInt((x - transform.position.x) / m_cellSize);
    }

    public Vector3 GetCellCenter(int index)
    {
        return GetCellCenter(index % m_width, index / m_width);
    }

    public Vector3 GetCellCenter(int column, int row)
    {
        return transform.position + new Vector3((column + 0.5f) * m_cellSize, (row + 0.5f) * m_cellSize, 0f);
    }

    // The lowest open row reached from the top of the column, -1 when the top cell is taken.
    public int GetTopOpenRow(int column)
    {
        int row = m_height;
        while (row > 0 && this[column, row - 1].IsOpen())
        {
            row--;
        }
        return row < m_height ? row : -1;
    }

    public Rect GetBounds()
    {
        return new Rect(transform.position.x, transform.position.y, m_width * m_cellSize, m_height * m_cellSize);
    }

    // Moves every item that can fall down to the lowest open cell below it; true when any item falls.
    public bool FallItems()
    {
        bool fell = false;
        for (int column = 0; column < m_width; column++)
        {
            int target = 0;
            for (int row = 0; row < m_height; row++)
            {
                GridCell cell = this[column, row];
                BaseItem item = cell.GetCellItemCanFall();
                if (item != null)
                {
                    if (target < row)
                    {
                        item.SetCell(this[column, target]);
                        item.ProcessEvent(Events.FallItem);
                        fell = true;
                    }
                    target++;
                }
                else if (!cell.IsOpen())
                {
                    target = row + 1;
                }
            }
        }
        return fell;
    }

    // The groups of items joined by their colour or symbol links.
    public List<List<LinkableItem>> GetLinkedGroups()
    {
        List<List<LinkableItem>> groups = new List<List<LinkableItem>>();
        HashSet<LinkableItem> seen = new HashSet<LinkableItem>();
        foreach (GridCell start in m_cells)
        {
            LinkableItem first = start.GetCellItem<LinkableItem>();
            if (first == null || !first.HasLinks() || !seen.Add(first))
            {
                continue;
            }
            List<LinkableItem> group = new List<LinkableItem> { first };
            for (int i = 0; i < group.Count; i++)
            {
                for (int d = 0; d < 8; d++)
                {
                    GridCell cell = group[i].HasLinkInDirection((LinkDirection)d) ? CellInDirection(group[i].Cell, (LinkDirection)d) : null;
                    LinkableItem next = cell ? cell.GetCellItem<LinkableItem>() : null;
                    if (next != null && seen.Add(next))
                    {
                        group.Add(next);
                    }
                }
            }
            groups.Add(group);
        }
        return groups;
    }

    public string GetDataKey()
    {
        return name;
    }

    public Dictionary<string, object> GetData()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Width", m_width);
        data.Add("Height", m_height);
        data.Add("Items", GetItemsData(transform, Count, m_width));
        return data;
    }

    public void SetData(Dictionary<string, object> data)
    {
        foreach (GridCell cell in m_cells)
        {
            DestroyImmediate(cell.gameObject);
        }
        m_width = (int)data["Width"];
        m_height = (int)data["Height"];
        m_cells = new GridCell[Count];
        for (int i = 0; i < m_cells.Length; i++)
        {
            GameObject go = (GameObject)Instantiate(PuzzleData.Instance.GetGridCellPrefab(), GetCellCenter(i), Quaternion.identity);
            go.transform.parent = transform;
            m_cells[i] = go.GetComponent<GridCell>();
            m_cells[i].Init(i % m_width, i / m_width);
        }
        if (data.ContainsKey("Items"))
        {
            InitializeWithCellsData(transform, (Dictionary<string, object>[])data["Items"], m_width, m_height, false);
            foreach (GridCell cell in m_cells)
            {
                cell.SendEventToItems(Events.WakeUp);
            }
        }
    }

    // One dictionary per cell (row by row from the bottom): item data key -> that item's data.
    public static Dictionary<string, object>[] GetItemsData(Transform root, int count, int width)
    {
        Dictionary<string, object>[] items = new Dictionary<string, object>[count];
        for (int i = 0; i < count; i++)
        {
            items[i] = new Dictionary<string, object>();
            Transform cell = root.FindChild("Cell" + (i / width) + "-" + (i % width));
            foreach (BaseItem item in cell.GetComponentsInChildren<BaseItem>(true))
            {
                items[i][item.GetDataKey()] = item.GetData();
            }
        }
        return items;
    }

    public static void InitializeWithCellsData(Transform root, Dictionary<string, object>[] items, int width, int height, bool immediate)
    {
        for (int i = 0; i < items.Length && i < width * height; i++)
        {
            GridCell cell = root.FindChild("Cell" + (i / width) + "-" + (i % width)).GetComponent<GridCell>();
            foreach (KeyValuePair<string, object> pair in items[i])
            {
                GameObject go = (GameObject)Instantiate(PuzzleData.Instance.GetItemPrefab(pair.Key), cell.transform.position, Quaternion.identity);
                BaseItem item = go.GetComponent<BaseItem>();
                item.SetCell(cell);
                item.SetData((Dictionary<string, object>)pair.Value);
            }
        }
    }

    public static LinkDirection GetOppositeLinkDirection(LinkDirection dir)
    {
        return dir < LinkDirection.None ? (LinkDirection)(((int)dir + 4) % 8) : LinkDirection.None;
    }

    public static bool IsDiagonalDirection(LinkDirection dir)
    {
        return dir < LinkDirection.None && (int)dir % 2 == 1;
    }

    // Direction from one cell to a neighbouring one (rows grow upwards); None when they are not neighbours.
    public static LinkDirection GetNeighbourCellDirection(GridCell from, GridCell to)
    {
        if (!AreCellsNeighbors(from, to))
        {
            return LinkDirection.None;
        }
        int dc = to.Column - from.Column;
        int dr = to.Row - from.Row;
        if (dr == 0)
        {
            return dc > 0 ? LinkDirection.Right : LinkDirection.Left;
        }
        if (dr > 0)
        {
            return dc > 0 ? LinkDirection.UpRight : (dc == 0 ? LinkDirection.Up : LinkDirection.UpLeft);
        }
        return dc > 0 ? LinkDirection.DownRight : (dc == 0 ? LinkDirection.Down : LinkDirection.DownLeft);
    }

    public static bool AreCellsNeighbors(GridCell a, GridCell b)
    {
        int dc = Mathf.Abs(a.Column - b.Column);
        int dr = Mathf.Abs(a.Row - b.Row);
        return dc <= 1 && dr <= 1 && dc + dr > 0;
    }

    public static bool AreCellsDirectNeighbors(GridCell a, GridCell b)
    {
        return Mathf.Abs(a.Column - b.Column) + Mathf.Abs(a.Row - b.Row) == 1;
    }

    // Reuses the buffer when it is big enough, else allocates a new one; cleared either way.
    public static T[] InitBuffer<T>(ref T[] buffer, int size)
    {
        if (buffer == null || buffer.Length < size)
        {
            buffer = new T[size];
        }
        else
        {
            Array.Clear(buffer, 0, buffer.Length);
        }
        return buffer;
    }
}
