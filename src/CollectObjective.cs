/*
 * Tracks an objective to collect either opened chests or dispensed gold, with its target drawn
 * from a template and its progress fed by static game events. InitializeFromTemplate sets the kind
 * and display name, and Attach subscribes the handler for that kind. The handlers add to progress
 * through the base IncrementProgress. The custom converter saves itemType and itemName, so a
 * loaded objective keeps its kind.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

[JsonConverter(typeof(CollectObjectiveConverter))]
[System.Serializable]
public class CollectObjective : Objective
{

    [JsonProperty]
    public ObjectiveTemplate.ObjectiveTarget itemType;

    [JsonProperty]
    public string itemName;

    public CollectObjective() : base("", 0)
    {        
    }

    public override void InitializeFromTemplate(ObjectiveTemplate template)
    {
        ObjectiveName = template.ObjectiveName;
        itemType = template.TargetType;
        // Example: minQuantity 3 and maxQuantity 6 yield a target of 3, 4 or 5, never 6.
        TargetQuantity = UnityEngine.Random.Range(template.minQuantity, template.maxQuantity);
        switch (itemType)
        {
            case ObjectiveTemplate.ObjectiveTarget.CollectChests:
                itemName = "Chests";
                break;
            case ObjectiveTemplate.ObjectiveTarget.CollectGold:
                itemName = "Gold";
                break;
        }
    }

    public override void DebugProgress()
    {        
        Debug.Log(getProgressText());
    }

    public override string getProgressText()
    {
        return String.Format("Collect {0} ({1}/{2})", itemName, CurrentQuantity, TargetQuantity);
    }

    public override void Attach()
    {
        Debug.Log("CollectObjective :: Attach");
        // Only the handler for this objective's own kind is subscribed; any other target type
        // subscribes to nothing.
        if (itemType == ObjectiveTemplate.ObjectiveTarget.CollectChests)
        {
            Chest.OnChestOpened += Chest_OnChestOpened;
        }
        if(itemType == ObjectiveTemplate.ObjectiveTarget.CollectGold)
        {
            GoldDispenser.OnGoldDispensed += GoldDispenser_OnGoldReceived;
        }
    }

    private void GoldDispenser_OnGoldReceived(int goldAmount)
    {
        Debug.Log("CollectObjective :: OnGoldReceived");
        if (CurrentQuantity < TargetQuantity)
        {
            // Gold adds the dispensed amount, not one. With a target of 50 and 45 collected, 20
            // gold reaches 65 and is held at 50.
            IncrementProgress(goldAmount);
            if(CurrentQuantity > TargetQuantity)
            {
                CurrentQuantity = TargetQuantity;
            }
        }
    }

    private void Chest_OnChestOpened()
    {
        Debug.Log("CollectObjective :: OnChestOpened");
        if (CurrentQuantity < TargetQuantity)
        {
            IncrementProgress();
        }
    }

    public override int GetRewardAmount()
    {
        Debug.Log("CollectObjective :: GetRewardAmount : "+itemType.ToString());
        if(itemType == ObjectiveTemplate.ObjectiveTarget.CollectGold)
        {
            // Gold rewards a tenth of the target, truncated, so a target of 125 gives 12.
            return (int)(TargetQuantity / 10.0f);
        }
        return TargetQuantity;
    }

}
