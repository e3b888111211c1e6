/// <summary>
/// Hooks a state receives when it is entered, updated and exited.
/// </summary>
public interface IState
{
    void OnStateEnter();
    void OnStateUpdate();
    void OnStateExit();
}
