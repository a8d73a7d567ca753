/*
 * Counts solved puzzles toward a target drawn from a template. Attach subscribes to
 * Puzzle.OnPuzzleSolved, and each event adds one through the base IncrementProgress until the
 * target is reached.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

[JsonConverter(typeof(SolveObjectiveConverter))]
[System.Serializable]
public class SolveObjective : Objective
{
    public SolveObjective() : base("", 0)
    {
    }

    public override void InitializeFromTemplate(ObjectiveTemplate template)
    {
        ObjectiveName = template.ObjectiveName;
        // Example: minQuantity 1 and maxQuantity 4 yield a target of 1, 2 or 3.
        TargetQuantity = UnityEngine.Random.Range(template.minQuantity, template.maxQuantity);
    }

    public override void DebugProgress()
    {
        Debug.Log(getProgressText());
    }

    public override string getProgressText()
    {
        return String.Format("Solve puzzles ({0}/{1})", CurrentQuantity, TargetQuantity);
    }

    public override void Attach()
    {
        Debug.Log("SolveObjective :: Attach");
        Puzzle.OnPuzzleSolved += Puzzle_OnPuzzleSolved;
    }

    /// <summary>
    /// The bool argument is ignored, so every raise of the event counts.
    /// </summary>
    private void Puzzle_OnPuzzleSolved(bool obj)
    {
        Debug.Log("SolveObjective :: OnPuzzleSolved");
        if (CurrentQuantity < TargetQuantity)
        {
            IncrementProgress();
        }
    }

    public override int GetRewardAmount()
    {
        // Example: a target of 3 gives a reward of 6.
        return TargetQuantity * 2;
    }
}
