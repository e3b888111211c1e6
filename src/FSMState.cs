/// <summary>
/// A state of an FSM, knowing the component (owner) it acts on. The steps do nothing unless overridden.
/// </summary>
public class FSMState<T> : IState
{
    protected T owner;

    public FSMState(T owner)
    {
        this.owner = owner;
    }

    public virtual void OnStateEnter()
    {
    }

    public virtual void OnStateUpdate()
    {
    }

    public virtual void OnStateExit()
    {
    }
}
