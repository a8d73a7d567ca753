/// <summary>
/// One state of GameStateMachine; each is called with the GameAgent that owns the machine.
/// </summary>
public interface GameState
{
    GameStateId GetId();

    void Enter(GameAgent agent);

    void Update(GameAgent agent);

    void Exit(GameAgent agent);
}
