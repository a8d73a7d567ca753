/// <summary>
/// Placeholder state that reports the AskExit id; its entry, per-frame and exit hooks do nothing.
/// </summary>
public class GameStateAskExit : GameState
{

	public GameStateId GetId() {
		return GameStateId.AskExit;
	}

	public void Enter(GameAgent agent)
    {

    }


	public void Update(GameAgent agent)
    {

	}


	public void Exit(GameAgent agent)
    {

    }
}
