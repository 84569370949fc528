/*
 * Marks a grid cell as empty. At Start it hides that cell's background. If the cell in the next
 * row exists and is not empty, it shows the background again with the shadow sprite. It ignores
 * events, is always idle and saves no data.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmptyCellItem : RedirectItem
{
    // inspector
    [SerializeField]
    private Sprite m_shadow;

    private void Start()
    {
        if (Cell != null)
        {
            Cell.SetBackgroundVisible(false);
            SetShadowBackground();
        }
    }

    private void SetShadowBackground()
    {
        var grid = LevelManager.Instance.Grid;

        if (Cell.Row + 1 < grid.Height)
        {
            var neighbor = LevelManager.Instance.Grid[Cell.Column, Cell.Row + 1];
            var empty = neighbor.GetCellItem<EmptyCellItem>();

            if (empty == null)
            {
                Cell.SetBackgroundVisible(true);
                Cell.SetBackground(m_shadow);
            }
        }
    }

    public override void ProcessEvent(Events eventId)
    {
    }

    public override bool IsIdle()
    {
        return true;
    }

    public override Dictionary<string, object> GetData()
    {
        return new Dictionary<string, object>();
    }

    public override void SetData(Dictionary<string, object> data)
    {
    }
}
