/*
 * Normal play: entering locks and hides the cursor and runs time at full speed, and leaving
 * confines and shows the cursor again, so whichever state follows starts with a usable pointer.
 */
using UnityEngine;

public class GameStatePlaying : GameState
{

	public GameStateId GetId() {
		return GameStateId.Playing;
	}

	public void Enter(GameAgent agent)
    {
        Debug.Log("Game : Playing ...");

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        Time.timeScale = 1;
    }


	public void Update(GameAgent agent)
    {

	}


	public void Exit(GameAgent agent)
    {
        Cursor.lockState = CursorLockMode.Confined;
        Cursor.visible = true;
    }
}
