/*
 * Settings state: on entry it freezes time and loads the settings scene on top, and on leaving it
 * restores time, unloads that scene and returns mouse look.
 */
using UnityEngine;

public class GameStateSettings : GameState
{

	public GameStateId GetId() {
		return GameStateId.Settings;
	}

	public void Enter(GameAgent agent)
    {
        Debug.Log("Game : Settings ...");

        Time.timeScale = 0;

        agent.showGameSettingsUI();
    }


	public void Update(GameAgent agent)
    {

	}


	public void Exit(GameAgent agent)
    {
        Time.timeScale = 1;
        agent.hideGameSettingsUI();
    }
}
