/*
 * Builds a two-state machine whose states pass control back and forth through transitions that
 * always pass, starts it on this object and advances it once per frame.
 */
using UnityEngine;

public class FSMTest : MonoBehaviour
{
    FSM fsm = new FSM();
    // Use this for initialization
    void Start()
    {
        var state_EndTurn = new FSM.State()
        {
            name = "EndTurn",
            onEnter = s => { },
            onUpdate = s => { },
            onExit = s => { },
        };

        var state_Disapear = new FSM.State()
        {
            name = "Disapear",
            onEnter = s => { },
            onExit = s => { },
        };

        // Both conditions ignore their arguments and return true, so every check of either
        // transition succeeds.
        state_EndTurn.AddTransition(new FSM.Transition() { condition = (f, t) => true, to = state_Disapear });

        state_Disapear.AddTransition(new FSM.Transition() { condition = (f, t) => true, to = state_EndTurn });

        fsm.Start(state_EndTurn, this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        fsm.Update();
    }
}
