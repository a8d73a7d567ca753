/*
 * Pause state: on entry it sets the time scale to 0 and shows the pause panel, and on leaving it
 * sets the scale back to 1, hides the panel and hands mouse look back.
 */
using UnityEngine;

public class GameStatePause : GameState
{

	public GameStateId GetId() {
		return GameStateId.Pause;
	}

	public void Enter(GameAgent agent)
    {
        Debug.Log("Game : Pause ...");

        Time.timeScale = 0;
        agent.showGamePauseUI();
    }


	public void Update(GameAgent agent)
    {

	}


	public void Exit(GameAgent agent)
    {
        Time.timeScale = 1;
        agent.hideGamePauseUI();
    }
}
