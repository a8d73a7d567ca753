/*
 * Counts successful lockpicks toward a target drawn from a template. Attach subscribes to
 * LockedWithMinigame.OnLockpickingSuccess, and each event adds one through the base
 * IncrementProgress.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

[JsonConverter(typeof(LockpickObjectiveConverter))]
[System.Serializable]
public class LockpickObjective : Objective
{
    public LockpickObjective() : base("", 0)
    {
    }

    public override void InitializeFromTemplate(ObjectiveTemplate template)
    {
        ObjectiveName = template.ObjectiveName;
        // Example: minQuantity 2 and maxQuantity 5 give a target of 2, 3 or 4.
        TargetQuantity = UnityEngine.Random.Range(template.minQuantity, template.maxQuantity);
    }

    public override void DebugProgress()
    {
        Debug.Log(getProgressText());
    }

    public override string getProgressText()
    {
        return String.Format("Pick locks ({0}/{1})", CurrentQuantity, TargetQuantity);
    }

    public override void Attach()
    {
        Debug.Log("LockpickObjective :: Attach");
        LockedWithMinigame.OnLockpickingSuccess += LockedWithMinigame_OnLockpickingSuccess;
    }

    /// <summary>
    /// The solved flag is not read, so every raise of the event counts.
    /// </summary>
    private void LockedWithMinigame_OnLockpickingSuccess(bool solved)
    {
        Debug.Log("LockpickObjective :: OnLockpickingSuccess");
        if (CurrentQuantity < TargetQuantity)
        {
            IncrementProgress();
        }
    }

    public override int GetRewardAmount()
    {
        // The reward is twice the target, so 3 locks give 6.
        return TargetQuantity * 2;
    }
}
