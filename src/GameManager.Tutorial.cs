// GameManager's tutorial part: the practice hole of the first-gameplay tutorial.
public partial class GameManager
{
    public void StartGameTutorial()
    {
        State.ChangeState(GameState.GameStateTypes.PlayingTutorial);
    }

    public void QuitGameForTutorial()
    {
        QuitGameInstantly(false);
    }

    // The practice hole waits for what the menu waits for before it shows: session, user info, preload.
    private void LateUpdate()
    {
        FirstGameplayTutorial.IsLocked = !SessionStateArrived || !UserInfoArrived || !Preloader.PreloadEndOperation;
    }
}
