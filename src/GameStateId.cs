/// <summary>
/// Ids of the game states. GameStateMachine stores its states by these values, so they must run
/// from 0 without gaps; Starting comes first and is the default.
/// </summary>
public enum GameStateId
{
    Starting,
    Prepare,
    Playing,
    Pause,
    Map,
    Settings,
    Exit,
    Win,
    Died,
    AskExit
}
