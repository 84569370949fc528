using System.Collections.Generic;
using UnityEngine;

// Refills the board once a turn (on the LevelManager object). The hatchery's next row enters the bottom of the grid
// and pushes its columns up: an item pushed past the top (or a hole) hits the roof. The ghost hatchery drops the row
// it shows into the columns' top open cells and shows the next one.
public class LevelRefill : MonoBehaviour
{
    [SerializeField]
    private Hatchery m_hatchery;
    [SerializeField]
    private GhostHatchery m_ghostHatchery;

    private void Awake()
    {
        EventManager.Connect(Events.LevelDataLoaded, OnLevelDataLoaded);
    }

    private void OnDestroy()
    {
        EventManager.Disconnect(Events.LevelDataLoaded, OnLevelDataLoaded);
    }

    // A level without its own small grid (brooches, diamonds) gets an empty one: diamonds may be placed on it.
    private void OnLevelDataLoaded()
    {
        LevelManager level = LevelManager.Instance;
        LevelData levelData = LevelManager.CurrentLevelData;
        if (levelData.GetData(level.SmallGrid.GetDataKey()) == null)
        {
            level.SmallGrid.SetData(new Dictionary<string, object> { { "Width", level.Grid.Width * 2 + 1 }, { "Height", level.Grid.Height * 2 + 1 } });
        }
        m_hatchery.Reset();
        m_ghostHatchery.Reset();
        if (m_ghostHatchery.Height > 0)
        {
            m_ghostHatchery.GenerateNewRow();
        }
    }

    public bool Refill()
    {
        bool isMoved = MoveUp();
        if (m_ghostHatchery.Height > 0)
        {
            m_ghostHatchery.DropItems();
            m_ghostHatchery.GenerateNewRow();
            isMoved = true;
        }
        return isMoved;
    }

    private bool MoveUp()
    {
        List<BaseItem> row = m_hatchery.GetNextRow();
        if (row.Count == 0)
        {
            return false;
        }
        LevelGrid grid = LevelManager.Instance.Grid;
        int hits = 0;
        foreach (BaseItem item in row)
        {
            int column = grid.ColumnAt(item.transform.position.x);
            int count = 0;
            while (count < grid.Height && grid[column, count].GetCellItemCanFall() != null)
            {
                count++;
            }
            bool isFull = count == grid.Height || !grid[column, count].IsOpen();
            for (int r = count - 1; r >= 0; r--)
            {
                BaseItem pushed = grid[column, r].GetCellItemCanFall();
                if (isFull && r == count - 1)
                {
                    HitTheRoof(pushed);
                    hits++;
                }
                else
                {
                    pushed.SetCell(grid[column, r + 1]);
                    pushed.ProcessEvent(Events.MoveUpItem);
                }
            }
            item.HatcheryRow = -1;
            item.HatcheryColumn = column;
            if (isFull && count == 0)
            {
                HitTheRoof(item);
                hits++;
                continue;
            }
            item.SetCell(grid[column, 0]);
            item.ProcessEvent(Events.MoveUpItem);
        }
        foreach (BaseItem item in m_hatchery.GetComponentsInChildren<BaseItem>())
        {
            item.HatcheryRow--;
        }
        m_hatchery.HandleMoveUpItems();
        if (hits > 0)
        {
            EventManager.SendEvent(new LevelHitTheRoofEvent { count = hits });
        }
        return true;
    }

    // A simple item flies to the time target (LevelManager gives the time bonus); any other item goes at once.
    private static void HitTheRoof(BaseItem item)
    {
        item.SetCell(null);
        item.ProcessEvent(Events.MoveUpItem);
        item.ProcessEvent(Events.ItemHitTheRoof);
        if (!(item is SimpleItem))
        {
            Destroy(item.gameObject);
        }
    }
}
