/// <summary>
/// Ids of the crossroads states. CrossroadsStateMachine stores its states by these values, so
/// they must run from 0 without gaps; Normal comes first and is the default.
/// </summary>
public enum CrossroadsStateId
{
    Normal,
    Pause,
    Settings,
    Inventory,
    Store
}
