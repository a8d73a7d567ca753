/*
 * Recomputes each enemy type's experience reward at Start from its base value times the player's
 * level experience multiplier, writing the result into the paired scriptable int variable.
 */
using MalbersAnimations;
using MalbersAnimations.Scriptables;
using UnityEngine;

public class EnemyExpUpdater : MonoBehaviour
{
    /// <summary>
    /// Each pair keeps an unscaled base and a scaled value, so scaling always starts from the base
    /// and never compounds when Start runs again.
    /// </summary>
    [Header("Skeleton Slave")]    
    [SerializeField] private IntVar SkeletonSlaveBaseExp;
    [SerializeField] private IntVar SkeletonSlaveExp;

    [Header("Skeleton King")]
    [SerializeField] private IntVar SkeletonKingBaseExp;
    [SerializeField] private IntVar SkeletonKingExp;

    [Header("Skeleton Boss")]
    [SerializeField] private IntVar SkeletonBossBaseExp;
    [SerializeField] private IntVar SkeletonBossExp;

    [Header("Pig Butcher")]
    [SerializeField] private IntVar PigButcherBaseExp;
    [SerializeField] private IntVar PigButcherExp;
    
    [Header("Phantom")]
    [SerializeField] private IntVar PhantomBaseExp;
    [SerializeField] private IntVar PhantomExp;

    [Header("Daemon")]
    [SerializeField] private IntVar DaemonBaseExp;
    [SerializeField] private IntVar DaemonExp;

    void Start()
    {
        // Read once at Start; a later change to the multiplier takes effect only when this
        // component starts again.
        float baseMult = GameStatus.playerCharacter.actualLevelBaseMobExpMultiplier;

        Debug.Log("EnemyExpUpdater :: baseMult = " + baseMult);
        // The int cast truncates toward zero: base 15 times 1.5 gives 22.5, stored as 22.
        SkeletonSlaveExp.Value = (int)(SkeletonSlaveBaseExp.Value * baseMult);
        SkeletonKingExp.Value = (int)(SkeletonKingBaseExp.Value * baseMult);
        SkeletonBossExp.Value = (int)(SkeletonBossBaseExp.Value * baseMult);
        PigButcherExp.Value = (int)(PigButcherBaseExp.Value * baseMult);
        PhantomExp.Value = (int)(PhantomBaseExp.Value * baseMult);
        DaemonExp.Value = (int)(DaemonBaseExp.Value * baseMult);
    }
}
