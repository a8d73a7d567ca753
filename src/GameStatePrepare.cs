/*
 * Pre-run setup: time stays frozen with the prepare panel shown until leaving restores time and
 * enables the player controller.
 */
using UnityEngine;

public class GameStatePrepare : GameState
{

	public GameStateId GetId() {
		return GameStateId.Prepare;
	}

	public void Enter(GameAgent agent)
    {
        Debug.Log("Game : Prepare ...");

        Time.timeScale = 0;
        agent.showGamePrepareUI();

    }


	public void Update(GameAgent agent)
    {
        // Reapplied every frame so time stays frozen while the prepare panel is up, even if
        // something else sets the scale.
        Time.timeScale = 0;
    }


	public void Exit(GameAgent agent)
    {
        Time.timeScale = 1;
        agent.playerControler.enabled = true;
    }
}
