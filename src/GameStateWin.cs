/*
 * Victory state: on entry it freezes time and shows the win panel with a free cursor, and on
 * leaving it restores time and hides the panel.
 */
using UnityEngine;

public class GameStateWin : GameState
{

	public GameStateId GetId() {
		return GameStateId.Win;
	}

	public void Enter(GameAgent agent)
    {
        Debug.Log("Game : Win ...");

        Time.timeScale = 0;

        agent.showGameWinUI();
    }


	public void Update(GameAgent agent)
    {

	}


	public void Exit(GameAgent agent)
    {
        Time.timeScale = 1;
        agent.hideGameWinUI();
    }
}
