/*
 * Base type for objectives. It holds the saved name, target and progress, and the completion logic
 * that subclass event handlers call. Subclasses supply setup from a template, event subscription,
 * reward and text.
 */
using System;
using UnityEngine.UI;
using Newtonsoft.Json;

[JsonConverter(typeof(ObjectiveConverter))]
[System.Serializable]
public abstract class Objective
{
    [JsonProperty]
    public string ObjectiveName { get; set; }

    [JsonProperty]
    public int TargetQuantity { get; set; }

    [JsonProperty]
    public int CurrentQuantity { get; set; }

    /// <summary>
    /// A target of 0 counts as complete at once.
    /// </summary>
    public bool IsComplete { get { return CurrentQuantity >= TargetQuantity; } }

    public event Action OnObjectiveCompleted;

    protected Objective(string name, int targetQuantity)
    {
        ObjectiveName = name;
        TargetQuantity = targetQuantity;
        CurrentQuantity = 0;
    }

    /// <summary>
    /// Example: target 5, current 4 and amount 3 give 7, which is capped to 5, and completion
    /// fires. Once the objective is complete, further calls do nothing until ResetProgress.
    /// </summary>
    public void IncrementProgress(int amount = 1)
    {
        if (IsComplete)
        {
            return;
        }
        CurrentQuantity += amount;
        if (CurrentQuantity >= TargetQuantity)
        {
            CurrentQuantity = TargetQuantity;
            OnObjectiveCompleted?.Invoke();
        }
    }

    public void ResetProgress()
    {
        CurrentQuantity = 0;
    }

    public abstract int GetRewardAmount();

    public abstract void DebugProgress();

    public abstract void Attach();

    public abstract string getProgressText();

    public abstract void InitializeFromTemplate(ObjectiveTemplate template);
}
