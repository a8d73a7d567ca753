using System;
using UnityEngine;

/// <summary>
/// States are stored in an array indexed by the numeric value of GameStateId, like
/// CrossroadsStateMachine. This assumes the enum values run from 0 to count minus 1.
/// </summary>
public class GameStateMachine
{
    public GameState[] states;
    public GameAgent agent;
    public GameStateId currentState;

    public GameStateMachine(GameAgent agent)
    {
        this.agent = agent;
        int numStates = Enum.GetNames(typeof(GameStateId)).Length;
        states = new GameState[numStates];
    }

    public void RegisterState(GameState state)
    {
        int index = (int)state.GetId();
        states[index] = state;
    }

    public GameState GetState(GameStateId stateId)
    {
        int index = (int)stateId;
        return states[index];
    }

    public void Update()
    {
        // A state that was never registered (AskExit) is null, so it is skipped without error.
        GetState(currentState)?.Update(agent);
    }

    /// <summary>
    /// The old state exits before the new one enters. currentState is set before Enter, so a state
    /// that changes state from its own Enter (Starting to Prepare) leaves the machine in the new
    /// one.
    /// </summary>
    public void ChangeState(GameStateId newState)
    {
        Debug.Log("GameStateMachine :: Changing to " + newState.ToString());
        GetState(currentState)?.Exit(agent);
        currentState = newState;
        GetState(currentState)?.Enter(agent);
    }
}
