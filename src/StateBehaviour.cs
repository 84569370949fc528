using UnityEngine;

// An FSM state set up in the Inspector, on a child of an item's "FSMStates" object.
public class StateBehaviour : MonoBehaviour
{
    [SerializeField]
    private FSM.State m_state = new FSM.State();

    public FSM.State State { get { return m_state; } }
}
