/*
 * Exit-confirm state: on entry it freezes game time and shows the confirmation panel, and on
 * leaving it restores normal time and hides the panel.
 */
using UnityEngine;

public class GameStateExit : GameState
{

	public GameStateId GetId() {
		return GameStateId.Exit;
	}

	public void Enter(GameAgent agent)
    {
        Debug.Log("Game : Exit ...");

        Time.timeScale = 0;
        agent.showGameExitUI();
    }


	public void Update(GameAgent agent)
    {

	}


	public void Exit(GameAgent agent)
    {
        Time.timeScale = 1;
        agent.hideGameExitUI();
    }
}
