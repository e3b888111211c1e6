using UnityEngine;

/// <summary>
/// A component run by one state at a time: SwitchState leaves the current state and enters the
/// new one, and Update runs the current state.
/// </summary>
public class FSM : MonoBehaviour
{
    protected IState currentState;

    public void SwitchState(IState newState)
    {
        if (currentState != null)
        {
            currentState.OnStateExit();
        }
        currentState = newState;
        if (currentState != null)
        {
            currentState.OnStateEnter();
        }
    }

    protected virtual void Update()
    {
        if (currentState != null)
        {
            currentState.OnStateUpdate();
        }
    }
}
