/*
 * Asset that describes one kind of objective. Its target type picks the objective class, its
 * inclusive level bounds decide when it is offered, and its quantities bound the random target.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ObjectiveTemplate", menuName = "Objectives/Objective Template", order = 1)]
public class ObjectiveTemplate : ScriptableObject
{
    public string ObjectiveName;

    [Header("Objective Target")]
    public ObjectiveTarget TargetType;
    public int minQuantity;
    public int maxQuantity;
    public enum ObjectiveTarget { KillSkeletons, KillGhosts, CollectChests, CollectGold, SolvePuzzle, PickLocks }

    [Header("Conditions")]
    public int minLevel;
    public int maxLevel;

}
