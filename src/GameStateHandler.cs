/*
 * Builds a table of game state objects keyed by the enum, filled by reflection, and switches among
 * them, forwarding Unity's per-frame Update to the active one. Initialize must run before
 * ChangeState, which indexes that table. A switch calls OnExit on the old state, then OnEnter on
 * the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class GameState
{

    public delegate void GameStateFun();

    public enum GameStateTypes : int
    {
        Menu = 0,
        Playing,
        PlayingRush,
        PlayingStandard,
        Reward,
        PlayingTutorial,
        PlayingLuckyShot,

        Login
    }

    public GameState() {}
    public virtual void OnEnter() {}
    public virtual void OnUpdate() {}
    public virtual void OnExit() {}
}

public class GameStateHandler : MonoBehaviour
{
    private Dictionary<GameState.GameStateTypes, GameState> gameStatesByType;
    public GameState.GameStateTypes CurrentGameStateType
    {
        get { return currentGameStateType; }
    }

    private GameState currentGameState;
    private GameState.GameStateTypes currentGameStateType;

    public void Initialize()
    {
        gameStatesByType = new Dictionary<GameState.GameStateTypes, GameState>();

        // Gathers every loaded type assignable to GameState, including GameState itself.
        var tt = AppDomain.CurrentDomain.GetAssemblies().SelectMany(domainAssembly => domainAssembly.GetTypes(), (domainAssembly, assemblyType) => new {domainAssembly, assemblyType}).Where(a => typeof (GameState).IsAssignableFrom(a.assemblyType)).Select(a => a.assemblyType).ToArray();



        for (int i = 0; i < tt.Length; i++)
        {
            try
            {
                string name = tt[i].Name;
                // For example "RewardGameState" becomes "Reward", an enum name; the base class
                // becomes empty and is skipped.
                name = name.Replace("GameState", string.Empty);
                if (string.IsNullOrEmpty(name)) { continue; }
                // A name that isn't an enum member throws here, and the catch below skips that
                // type.
                GameState.GameStateTypes key = (GameState.GameStateTypes)Enum.Parse(typeof(GameState.GameStateTypes), name);
                // A second class mapping to the same key makes Add throw, so only the first one
                // found is kept.
                gameStatesByType.Add(key, (GameState)Assembly.GetExecutingAssembly().CreateInstance(tt[i].Name));
            }
            catch (Exception)
            {
            }
        }
        
    }

    public void ChangeState(GameState.GameStateTypes nextStateType)
    {

        // Asking for the state already active does nothing; a key never registered throws
        // KeyNotFoundException.
        if (currentGameState != null && currentGameState == gameStatesByType[nextStateType])
        {
            return;
        }
        if (currentGameState != null) 
        { 
            currentGameState.OnExit(); 
        }

        currentGameStateType = nextStateType;
        currentGameState = gameStatesByType[nextStateType];
        currentGameState.OnEnter();
    }
    


    private void Update()
    {
        if (currentGameState != null)
        {
            currentGameState.OnUpdate();
        }
    }
}
