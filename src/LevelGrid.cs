using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelGrid : MonoBehaviour
{
    [SerializeField]
    private int m_width;
    [SerializeField]
    private int m_height;
    [SerializeField]
    private float m_cellSize = 1f;

    public int Width { get { return m_width; } }
    public int Height { get { return m_height; } }
    public int Count { get { return m_width * m_height; } }
    public float CellSize { get { return m_cellSize; } }

    public GridCell this[int column, int row]
    {
        get { throw new NotImplementedException(); }
    }

    public GridCell this[int index]
    {
        get { throw new NotImplementedException(); }
    }

    public GridCell CellInDirection(GridCell cell, LinkDirection dir)
    {
        throw new NotImplementedException();
    }

    public Vector3 GetCellCenter(int index)
    {
        throw new NotImplementedException();
    }

    public Vector3 GetCellCenter(int column, int row)
    {
        throw new NotImplementedException();
    }

    public int GetTopOpenRow(int column)
    {
        throw new NotImplementedException();
    }

    public Rect GetBounds()
    {
        throw new NotImplementedException();
    }

    public static Dictionary<string, object>[] GetItemsData(Transform root, int count, int width)
    {
        throw new NotImplementedException();
    }

    public static void InitializeWithCellsData(Transform root, Dictionary<string, object>[] items, int width, int height, bool immediate)
    {
        throw new NotImplementedException();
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
