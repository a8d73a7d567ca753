/*
 * Entry point of a run: it freezes time and switches at once to Prepare, doing nothing per frame
 * or on leaving.
 */
using UnityEngine;

public class GameStateStarting : GameState
{

	public GameStateId GetId() {
		return GameStateId.Starting;
	}

	public void Enter(GameAgent agent)
    {
        Debug.Log("Game : Starting ...");

        Time.timeScale = 0;

        agent.stateMachine.ChangeState(GameStateId.Prepare);
    }


	public void Update(GameAgent agent)
    {

	}


	public void Exit(GameAgent agent)
    {

    }
}
