/*
 * Places diamonds on the finer small grid, whose odd-odd cells match the main grid's cells and
 * whose other cells lie on the edges and corners between them, then collects a diamond when a new
 * link passes over it. Each diamond listens for link creation from Awake until OnDestroy. When a
 * link crosses it, it plays its score, sound and text effects, moves to the star bar and then adds
 * its bonus score. FindAvailablePlacesForDiamonds separately lists the small-grid cells where a
 * diamond could sit between two usable main-grid cells.
 */
using System.Collections.Generic;
using UnityEngine;

public class DiamondItem : BaseItem
{
    public DiamondType m_type;

    [SerializeField]
    private SpriteRenderer m_back;

    [Header("Effect refs"), SerializeField]
    private IngameTextEffect m_textEffect;

    int m_bonusScore;

    LevelGrid m_smallGrid;

    /// <summary>
    /// Set on the first collection so that later links created during the half-second fly-away do
    /// not collect it again.
    /// </summary>
    bool m_isCollected;

    /// <summary>
    /// Reusable buffer of per-cell flags for the main grid, filled through LevelGrid.InitBuffer.
    /// </summary>
    private static int[] s_allowedCells;

    /// <summary>
    /// Shared result list; each call to FindAvailablePlacesForDiamonds clears and refills it, so an
    /// earlier returned list changes too.
    /// </summary>
    static List<int> s_diamondPlaces = new List<int>();

    protected override void Awake()
    {
        base.Awake();
        m_smallGrid = LevelManager.Instance.SmallGrid;
        EventManager.Connect<LinkCreatedEvent>(OnLinkCreated);
    }

    public override void OnDestroy()
    {
        EventManager.Disconnect<LinkCreatedEvent>(OnLinkCreated);
        base.OnDestroy();
    }

    void OnLinkCreated(LinkCreatedEvent data)
    {
        if (!m_isCollected)
        {
            LinkableItem linkableItem = data.Item;
            // Maps main-grid cell (c, r) to its small-grid center (2c+1, 2r+1); for example, cell
            // (2, 0) becomes (5, 1).
            int col = linkableItem.Cell.Column * 2 + 1;
            int row = linkableItem.Cell.Row * 2 + 1;
            GridCell linkableItemGridCell = m_smallGrid[col, row];
            // Tries the eight directions, 0 to 7, around the item's center and collects only if
            // this diamond is the neighbour in a direction where the item has a link; the break
            // stops after one collection per event.
            for (int i = 0; i < 8; i++)
            {
                GridCell cell = m_smallGrid.CellInDirection(linkableItemGridCell, (LinkDirection)i);
                if (cell == Cell && linkableItem.HasLinkInDirection((LinkDirection)i))
                {
                    Collect(linkableItem, (LinkDirection)i);
                    break;
                }
            }
        }
    }

    public void SetDiamondType(DiamondType diamondType)
    {
        m_type = diamondType;
    }

    /// <summary>
    /// Types other than the three listed score 0.
    /// </summary>
    int GetDiamondScore(DiamondType diamondType)
    {
        switch (diamondType)
        {
            case DiamondType.White:
                return LevelManager.Instance.DiamondScore;
            case DiamondType.FullHand:
                return LevelManager.Instance.DiamondFullHandScore;
            case DiamondType.SmallFullHand:
                return LevelManager.Instance.DiamondSmallFullHandScore;
        }

        return 0;
    }

    void Collect(LinkableItem item, LinkDirection dir)
    {
        m_isCollected = true;
        EventManager.SendEvent(new TestCollectDiamondEvent() { type = m_type});

        ChainScore score = ChainScore.Instantiate(transform.position);
        score.SetValue(GetDiamondScore(m_type));
        score.Animate();

        // The target is read before the tween starts, so the diamond flies to where the star bar
        // target is at collection time.
        Vector3 targetPos = LevelManager.Instance.Starbar.BurnedDiamondsTargetPosition;
        if (m_type == DiamondType.SmallFullHand)
        {
            Fabric.EventManager.Instance.PostEvent("Play/Game/Diamond/Small/Score");
        }
        else
        {
            Fabric.EventManager.Instance.PostEvent("Play/Game/Diamond/Big/Score");
        }
        GameProgress.Instance.AddCollectedDiamond(1);
        // Kept in a field so the tween's completion callback adds the same score after the move
        // ends.
        m_bonusScore = GetDiamondScore(m_type);
        // Uses the diamond's x and y with the chain score's z, so the text is drawn at the chain
        // score's depth.
        Vector3 textEffectPosition = new Vector3(transform.position.x, transform.position.y, PuzzleData.Instance.chainScore.transform.position.z);
        m_textEffect.ShowTextEffect(textEffectPosition);

        // The bonus is added only when the 0.5-second move finishes, in the same callback that
        // destroys the object.
        LeanTween.move(gameObject, targetPos, 0.5f).setOnComplete(() =>
        {
            Destroy(gameObject);
            LevelManager.Instance.AddBonusScore(m_bonusScore);
        });

        LeanTween.alpha(m_back.gameObject, 0.0f, 0.5f).setEase(LeanTweenType.easeInCubic);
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
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("Type", m_type.ToString());

        return data;
    }

    /// <summary>
    /// Expects the "Type" key to hold an enum name, as written by GetData; a missing key, a
    /// non-string value or an unknown name throws.
    /// </summary>
    public override void SetData(Dictionary<string, object> data)
    {
        SetDiamondType((DiamondType)System.Enum.Parse(typeof(DiamondType), (string)data["Type"]));
    }

    /// <summary>
    /// True for odd-odd small cells, such as (1, 1) or (3, 5), which lie on main-grid cells.
    /// </summary>
    static bool IsCenterCell(int c, int r)
    {
        return ((c - 1) % 2 == 0 && (r - 1) % 2 == 0);
    }

    /// <summary>
    /// True for even-even small cells, which are corners shared by four main-grid cells.
    /// </summary>
    static bool IsDiagonalCell(int c, int r)
    {
        return (c % 2 == 0 && r % 2 == 0);
    }

    public static List<int> FindAvailablePlacesForDiamonds()
    {
        LevelGrid grid = LevelManager.Instance.Grid;
        LevelGrid smallGrid = LevelManager.Instance.SmallGrid;

        int count = grid.Count;

        int[] allowed = LevelGrid.InitBuffer(ref s_allowedCells, count);

        List<int> cells = s_diamondPlaces;
        cells.Clear();

        for (int i = 0; i < count; ++i)
        {
            GridCell c = grid[i];
            bool has_empty_item = c.GetCellItem<EmptyCellItem>() != null;
            bool has_pipe_item = c.GetCellItem<PipeItem>() != null;
            // A main cell is usable unless it holds an EmptyCellItem or a PipeItem.
            allowed[i] = (!has_empty_item && !has_pipe_item) ? 1 : 0;
        }

        // The border rows and columns of the small grid are skipped.
        for (int iRow = 1; iRow < smallGrid.Height - 1; ++iRow)
        {
            for (int iCol = 1; iCol < smallGrid.Width - 1; ++iCol)
            {
                int ci = iRow * smallGrid.Width + iCol;
                int index = (iCol - 1) / 2;
                int indey = (iRow - 1) / 2;
                // Index of the main cell that is above and to the left of, or at, this small cell;
                // for example, small (2, 2) gives main index 0.
                int mediumIndex = indey * grid.Width + index;

                bool isOpen = smallGrid[ci].IsOpen();
                
                if (!IsCenterCell(iCol, iRow) && isOpen)
                {
                    if (IsDiagonalCell(iCol, iRow))
                    {
                        //cross
                        bool topLeft = allowed[mediumIndex] != 0;
                        bool bottomLeft = allowed[mediumIndex + grid.Width] != 0;
                        bool bottomRight = allowed[mediumIndex + grid.Width + 1] != 0;
                        bool topRight = allowed[mediumIndex + 1] != 0;

                        // A corner qualifies if either diagonal pair of main cells is usable and
                        // the top-left cell holds no ScissorItem.
                        if (topLeft && bottomRight || bottomLeft && topRight)
                        {
                            if(grid[mediumIndex].GetCellItem<ScissorItem>() == null)
                                cells.Add(ci);
                        }
                    }
                    else
                    {
                        // Odd row with even column is an edge between left and right main cells;
                        // even row with odd column is an edge between top and bottom.
                        if (iRow % 2 == 1)
                        {
                            //horizontal
                            bool left = allowed[mediumIndex] != 0;
                            bool right = allowed[mediumIndex + 1] != 0;
                            if (left && right)
                            {
                                cells.Add(ci);
                            }
                        }
                        else
                        {
                            //vertical
                            bool top = allowed[mediumIndex] != 0;
                            bool bottom = allowed[mediumIndex + grid.Width] != 0;
                            if (bottom && top)
                            {
                                cells.Add(ci);
                            }
                        }
                    }
                }
            }
        }

        return cells;
    }
}
