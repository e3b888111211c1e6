using System;
using UnityEngine;

// The game's root object: holds the game-state machine and the flags of the session and the match.
[RequireComponent(typeof(GameStateHandler))]
public partial class GameManager : MonoBehaviour
{
    public enum GameplayTypes
    {
        none,
        practice,
        standard,
        rush,
        luckyshot,
        strokePlay,
        versus
    }

    public static GameManager Instance;

    public Elements3D Elements3DRef;

    public GameStateHandler State { get; private set; }

    public GameState.GameStateTypes CurrentGameState
    {
        get { return State.CurrentGameStateType; }
    }

    public bool SessionStateArrived { get; set; }
    public bool UserInfoArrived { get; set; }
    public bool IsStartedPlaying { get; set; }
    public bool IsFriendMatch { get; set; }

    public GameplayTypes SelectedGameplayType { get; set; }
    public int CurrentSelectedTierId { get; set; }

    public bool IsOffgame
    {
        get { return CurrentGameState == GameState.GameStateTypes.Menu || CurrentGameState == GameState.GameStateTypes.Reward; }
    }

    private void Awake()
    {
        Instance = this;
        State = GetComponent<GameStateHandler>();
        State.Initialize();
    }

    private void Start()
    {
        State.ChangeState(GameState.GameStateTypes.Login);
    }

    public void DisconnectFromServer()
    {
        SessionStateArrived = false;
        UserInfoArrived = false;
        IsStartedPlaying = false;
    }

    public void ResetAll()
    {
        DisconnectFromServer();
        IsFriendMatch = false;
        SelectedGameplayType = GameplayTypes.none;
        CurrentSelectedTierId = 0;
    }

    public string GetTimeString(TimeSpan time)
    {
        return UIUtils.SecondsToTimeStringShort(time);
    }
}
