/// <summary>
/// One state of CrossroadsStateMachine; each is called with the CrossRoads that owns the machine.
/// </summary>
public interface CrossroadsState
{
    CrossroadsStateId GetId();

    void Enter(CrossRoads agent);

    void Update(CrossRoads agent);

    void Exit(CrossRoads agent);
}
