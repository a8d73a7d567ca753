/*
 * Death state: on entry it shows the death panel and frees the cursor, leaves time running, and
 * does no per-frame or exit work.
 */
using UnityEngine;

public class GameStateDied : GameState
{

	public GameStateId GetId() {
		return GameStateId.Died;
	}

	public void Enter(GameAgent agent)
    {
        Debug.Log("Game : Died ...");

        agent.showGameDiedUI();
    }


	public void Update(GameAgent agent)
    {

	}


	public void Exit(GameAgent agent)
    {
    }
}
