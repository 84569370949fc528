using UnityEngine;

// A row move-up: an item already set into the cell above goes there; an item without a cell rises one cell.
public class StateItemMoveUp : StateBehaviour
{
    [SerializeField]
    private float m_time = 0.3f;

    protected override void OnEnter(FSM.State state)
    {
        if (Item.Cell)
        {
            MoveToCell(m_time);
        }
        else
        {
            LeanTween.move(Item.gameObject, Item.transform.position + Vector3.up * LevelManager.Instance.Grid.CellSize, m_time).setOnComplete(Complete);
        }
    }
}
