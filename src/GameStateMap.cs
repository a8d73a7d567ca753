/*
 * Map state: on entry it shows the map panel with a free cursor, and on leaving it hides the panel
 * and restores mouse look; time keeps running throughout.
 */
using UnityEngine;

public class GameStateMap : GameState
{

	public GameStateId GetId() {
		return GameStateId.Map;
	}

	public void Enter(GameAgent agent)
    {
        Debug.Log("Game : Map ...");

        agent.showGameMapUI();
    }


	public void Update(GameAgent agent)
    {

	}


	public void Exit(GameAgent agent)
    {
        agent.hideGameMapUI();
    }
}
