/*
 * Counts kills of one enemy kind toward a target drawn from a template. InitializeFromTemplate
 * maps the target type to the enemy name that Enemy.OnEnemyDied reports, and Attach subscribes the
 * handler. Each matching death then adds one through the base IncrementProgress.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

[JsonConverter(typeof(KillObjectiveConverter))]
[System.Serializable]
public class KillObjective : Objective
{
    [JsonProperty]
    public ObjectiveTemplate.ObjectiveTarget enemyType;

    [JsonProperty]
    public string enemyName;

    public KillObjective() : base("", 0)
    {
        
    }

    public override void InitializeFromTemplate(ObjectiveTemplate template)
    {
        ObjectiveName = template.ObjectiveName;
        enemyType = template.TargetType;
        TargetQuantity = UnityEngine.Random.Range(template.minQuantity, template.maxQuantity);
        // Only the two kill types set enemyName; any other type leaves it as it was.
        switch (enemyType)
        {
            case ObjectiveTemplate.ObjectiveTarget.KillSkeletons:
                enemyName = "Skeleton Slave";
                break;
            case ObjectiveTemplate.ObjectiveTarget.KillGhosts:
                enemyName = "Phantom";
                break;
        }
    }

    public override void DebugProgress()
    {
        Debug.Log(getProgressText());
    }

    public override string getProgressText()
    {
        return String.Format("Kill {0} ({1}/{2})", enemyName, CurrentQuantity, TargetQuantity);
    }

    public override void Attach()
    {
        Debug.Log("KillObjective :: Attach");
        Enemy.OnEnemyDied += OnEnemyDied;
    }

    private void OnEnemyDied(string killedEnemyType)
    {
        Debug.Log("KillObjective :: OnEnemyDied");
        // Matching is by name string, so enemyName must equal the text the death event passes;
        // enemyType plays no part here.
        if (killedEnemyType == enemyName)
        {
            Debug.Log("KillObjective :: OnEnemyDied :: Corresponding enemy type !");
            if (CurrentQuantity < TargetQuantity)
            {
                IncrementProgress();
            }
        }
    }

    public override int GetRewardAmount()
    {
        // The reward equals the target, so 4 kills give 4.
        return TargetQuantity;
    }
}
