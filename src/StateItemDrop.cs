using UnityEngine;

public class StateItemDrop : StateBehaviour
{
    [SerializeField]
    private float m_time = 0.25f;

    protected override void OnEnter(FSM.State state)
    {
        MoveToCell(m_time);
    }
}
