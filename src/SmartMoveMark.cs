using System.Collections.Generic;
using UnityEngine;

// Marks smart moves (on the LevelManager object): when the dropped item leaves the board whole it is a small full
// hand move, when its whole group does it is a full hand move (FullHandMovePanel shows it, then a spark flies to a
// free place between cells and a diamond appears there). Marks fly along curved paths.
public class SmartMoveMark : MonoBehaviour
{
    private const float FlightTime = 0.6f;

    private bool m_isNewGroup;
    private bool m_isGroupWhole;

    private void Start()
    {
        ModifiedItemGroupsProcessor processor = GetComponent<ModifiedItemGroupsProcessor>();
        processor.OnBeforeProcessing += () => m_isNewGroup = true;
        processor.OnItemInGroup += OnItemInGroup;
        processor.OnGroup += length => m_isNewGroup = true;
        processor.OnDroppedItemInGroup += OnDroppedItemInGroup;
    }

    private void OnItemInGroup(LinkableItem item)
    {
        m_isGroupWhole = (m_isNewGroup || m_isGroupWhole) && IsWhole(item);
        m_isNewGroup = false;
    }

    private void OnDroppedItemInGroup(int cellIndex, int groupLength)
    {
        if (IsWhole(LevelManager.Instance.Grid[cellIndex].GetCellItem<LinkableItem>()))
        {
            EventManager.SendSimpleEvent(m_isGroupWhole ? Events.FullHandMove : Events.SmallFullHandMove);
        }
    }

    // Every colour or symbol the item has is linked, so burning leaves nothing of it.
    private static bool IsWhole(LinkableItem item)
    {
        return (!item.HasColor || item.HasColorLinks()) && (!item.HasSymbol || item.HasSymbolLinks());
    }

    public static Vector3[] GetRandomPath(Vector3 from, Vector3 to)
    {
        Vector3 bend = Random.insideUnitCircle * Vector3.Distance(from, to) * 0.5f;
        return new[] { from, from + bend, to + bend, to };
    }

    // Each mark flies from the given point to a free diamond place of the small grid and leaves a diamond there.
    public static void GenerateDiamondAnimations(int count, GameObject prefab, Vector3 from, DiamondType type)
    {
        List<int> places = new List<int>(DiamondItem.FindAvailablePlacesForDiamonds());
        LevelGrid smallGrid = LevelManager.Instance.SmallGrid;
        for (int i = 0; i < count && places.Count > 0; i++)
        {
            int place = places[Random.Range(0, places.Count)];
            places.Remove(place);
            GridCell cell = smallGrid[place];
            Vector3 to = cell.transform.position;
            to.z = from.z;
            GameObject mark = (GameObject)Instantiate(prefab, from, Quaternion.identity);
            LeanTween.move(mark, GetRandomPath(from, to), FlightTime).setOnComplete(() =>
            {
                Destroy(mark);
                if (cell && cell.IsOpen())
                {
                    GameObject diamond = (GameObject)Instantiate(PuzzleData.Instance.GetItemPrefab(typeof(DiamondItem).Name), cell.transform.position, Quaternion.identity);
                    diamond.GetComponent<DiamondItem>().SetCell(cell);
                    diamond.GetComponent<DiamondItem>().SetDiamondType(type);
                }
            });
        }
    }
}
