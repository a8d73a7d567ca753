/*
 * Holds one character's saved profile: identity, gold, experience, level, appearance choices,
 * equipped and stored items, and active objectives. Unity's serialization callbacks flatten the
 * inventory into a comma-separated string of "id|upgrades" tokens and the objectives into a
 * SaveManager string, then rebuild both after loading by looking items up in ItemDatabase. The
 * experience, gold and boss methods update the fields, raise change events and feed counters in
 * GameStatus. A power curve sets the experience needed per level, and the mob multipliers derive
 * from it. Attack and defense are read from the equipped items.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class Character : ISerializationCallbackReceiver
{


    /// <summary>
    /// Filled with a fresh Guid string by the constructor and exposed read-write through Id.
    /// </summary>
    [SerializeField] string id; // Unique ID generated using Guid
    [SerializeField] private string name;
    [SerializeField] private string model;

    [SerializeField] private int gold;
    [SerializeField] private int exp;
    [SerializeField] private int level;

    [SerializeField] private bool hasKilledBoss;

    /// <summary>
    /// Live inventory, not saved directly: OnBeforeSerialize flattens it into serializedInventory
    /// and OnAfterDeserialize rebuilds it.
    /// </summary>
    [System.NonSerialized] public PlayerInventory inventory = new PlayerInventory();

    /// <summary>
    /// Format: thirteen fixed slots, each "id|upgradeCount" or "null" and each ending in a comma,
    /// in the order OnBeforeSerialize writes them. One "id|upgradeCount," token per stored item
    /// follows.
    /// </summary>
    [SerializeField] private string serializedInventory; // Serialized data for persistence

    [SerializeField] public string selectedPreset;
    [SerializeField] public string selectedHead;
    [SerializeField] public string selectedEyebrow;
    [SerializeField] public string selectedHair;

    [SerializeField] public Color selectedSkinColor;
    [SerializeField] public Color selectedHairColor;
    [SerializeField] public Color selectedScarColor;
    [SerializeField] public Color selectedEyesColor;
    [SerializeField] public Color selectedBodyArtColor;

    /// <summary>
    /// Objectives in play. Each one added through AddObjective is subscribed to and attached, and
    /// the list is persisted through serializedObjectives.
    /// </summary>
    [NonSerialized] public List<Objective> activeObjectives = new List<Objective>();
    [SerializeField] private string serializedObjectives;

    /// <summary>
    /// gainExp raises onExpChange, gainGold and goldChanged raise onGoldChange, and only
    /// statsChanged raises onStatsChange.
    /// </summary>
    public event Action<int> onGoldChange;
    public event Action<int> onExpChange;
    public event Action<bool> onStatsChange;

    /// <summary>
    /// Rebuilds serializedInventory from scratch on every call. Slots are identified only by
    /// position, so this order must match indices 0 to 12 in OnAfterDeserialize. Example: only a
    /// main-hand item with id A and 2 upgrades, and nothing stored, gives "A|2," followed by twelve
    /// "null," tokens.
    /// </summary>
    public void OnBeforeSerialize()
    {
        // Serialize the Inventory
        serializedInventory = "";

        // Items are stored by their ID
        
        // Main Hand Weapon
        if (inventory.mainHandWeapon != null )
        {
            serializedInventory += $"{inventory.mainHandWeapon.baseItem.id}|{inventory.mainHandWeapon.upgradeCount},";
        }
        else
        {
            serializedInventory += "null,"; // Indicate empty slot
        }

        // Second Hand Weapon
        if (inventory.secondHandWeapon != null)
        {
            serializedInventory += $"{inventory.secondHandWeapon.baseItem.id}|{inventory.secondHandWeapon.upgradeCount},";
        }
        else
        {
            serializedInventory += "null,";
        }

        // Head Armor
        if (inventory.headArmor != null)
        {
            serializedInventory += $"{inventory.headArmor.baseItem.id}|{inventory.headArmor.upgradeCount},";
        }
        else
        {
            serializedInventory += "null,";
        }

        // Chest Armor
        if (inventory.chestArmor != null)
        {
            serializedInventory += $"{inventory.chestArmor.baseItem.id}|{inventory.chestArmor.upgradeCount},";
        }
        else
        {
            serializedInventory += "null,";
        }

        // Upper Arm Armor
        if (inventory.upperArmArmor != null)
        {
            serializedInventory += $"{inventory.upperArmArmor.baseItem.id}|{inventory.upperArmArmor.upgradeCount},";
        }
        else
        {
            serializedInventory += "null,";
        }

        // Lower Arm Armor
        if (inventory.lowerArmArmor != null)
        {
            serializedInventory += $"{inventory.lowerArmArmor.baseItem.id}|{inventory.lowerArmArmor.upgradeCount},";
        }
        else
        {
            serializedInventory += "null,";
        }

        // Hands Armor
        if (inventory.handArmor != null)
        {
            serializedInventory += $"{inventory.handArmor.baseItem.id}|{inventory.handArmor.upgradeCount},";
        }
        else
        {
            serializedInventory += "null,";
        }

        // Hips Armor
        if (inventory.hipsArmor != null)
        {
            serializedInventory += $"{inventory.hipsArmor.baseItem.id}|{inventory.hipsArmor.upgradeCount},";
        }
        else
        {
            serializedInventory += "null,";
        }

        // Knee Armor
        if (inventory.kneeArmor != null)
        {
            serializedInventory += $"{inventory.kneeArmor.baseItem.id}|{inventory.kneeArmor.upgradeCount},";
        }
        else
        {
            serializedInventory += "null,";
        }

        // Boot Armor
        if (inventory.bootArmor != null)
        {
            serializedInventory += $"{inventory.bootArmor.baseItem.id}|{inventory.bootArmor.upgradeCount},";
        }
        else
        {
            serializedInventory += "null,";
        }

        // Attach Slot - Back
        if (inventory.attachBack != null)
        {
            serializedInventory += $"{inventory.attachBack.baseItem.id}|{inventory.attachBack.upgradeCount},";
        }
        else
        {
            serializedInventory += "null,";
        }

        // Attach Slot - Left
        if (inventory.attachLeft != null)
        {
            serializedInventory += $"{inventory.attachLeft.baseItem.id}|{inventory.attachLeft.upgradeCount},";
        }
        else
        {
            serializedInventory += "null,";
        }

        // Attach Slot - Right
        if (inventory.attachRight != null)
        {
            serializedInventory += $"{inventory.attachRight.baseItem.id}|{inventory.attachRight.upgradeCount},";
        }
        else
        {
            serializedInventory += "null,";
        }

        // Storage slots
        foreach (BoughtItem storedItem in inventory.storedItems)
        {
            // Stored items follow the fixed slots with no count prefix, and the reader treats
            // every token from index 13 onward as storage.
            serializedInventory += $"{storedItem.baseItem.id}|{storedItem.upgradeCount},";
        }

        // Serialize active objectives
        Debug.Log("OnBeforeSerialize :: serializedObjectives : " + activeObjectives.Count.ToString()+" objectives to serialize ...");
        // SaveManager turns the objectives into a string here, and its DeserializeObjectives call
        // in OnAfterDeserialize reads this output back.
        var saveManager = new SaveManager();
        serializedObjectives = saveManager.SerializeObjectives(activeObjectives);
        Debug.Log("OnBeforeSerialize :: serializedObjectives : "+serializedObjectives);
    }

    // Method to deserialize the inventory in OnAfterDeserialize
    public void OnAfterDeserialize()
    {
        Debug.Log("OnAfterDeserialize :: "+serializedInventory);
        // With nothing saved there is nothing to rebuild, and the inventory keeps what it held
        // before this call.
        if (string.IsNullOrEmpty(serializedInventory))
            return;

        // Every token ends with a comma, so Split leaves one empty element after the last token;
        // the storage loop skips it.
        string[] itemIds = serializedInventory.Split(',');
        // All thirteen fixed slots share one try block. The first failing slot skips the remaining
        // slots and the reset of storedItems, but storage and objectives are still attempted
        // below.
        try
        {
            // Attempt to parse main weapon
            if (itemIds[0] != "null")
            {
                // The cast must match the slot type; a wrong type or a missing index throws and
                // the catch abandons the remaining slots. An unknown ID leaves the slot empty.
                var mainHandWeapon = (ItemWeaponSO)ItemDatabase.GetItemById(itemIds[0].Split('|')[0]);
                // A slot left null by an unknown ID is written back as "null" on the next save.
                inventory.mainHandWeapon = mainHandWeapon != null ? new BoughtItem(mainHandWeapon, int.Parse(itemIds[0].Split('|')[1])) : null;
            }

            // Attempt to parse second-hand weapon
            if (itemIds[1] != "null")
            {
                var secondHandWeapon = (ItemWeaponSO)ItemDatabase.GetItemById(itemIds[1].Split('|')[0]);
                inventory.secondHandWeapon = secondHandWeapon != null ? new BoughtItem(secondHandWeapon, int.Parse(itemIds[1].Split('|')[1])) : null;
            }

            // Attempt to parse head armor
            if (itemIds[2] != "null")
            {
                var headArmor = (ItemArmorHeadSO)ItemDatabase.GetItemById(itemIds[2].Split('|')[0]);
                inventory.headArmor = headArmor != null ? new BoughtItem(headArmor, int.Parse(itemIds[2].Split('|')[1])) : null;
            }

            // Attempt to parse chest armor
            if (itemIds[3] != "null")
            {
                var chestArmor = (ItemArmorChestSO)ItemDatabase.GetItemById(itemIds[3].Split('|')[0]);
                inventory.chestArmor = chestArmor != null ? new BoughtItem(chestArmor, int.Parse(itemIds[3].Split('|')[1])) : null;
            }

            // Attempt to parse upper arm armor
            if (itemIds[4] != "null")
            {
                var upperArmArmor = (ItemArmorUpperArmSO)ItemDatabase.GetItemById(itemIds[4].Split('|')[0]);
                inventory.upperArmArmor = upperArmArmor != null ? new BoughtItem(upperArmArmor, int.Parse(itemIds[4].Split('|')[1])) : null;
            }

            // Attempt to parse lower arm armor
            if (itemIds[5] != "null")
            {
                var lowerArmArmor = (ItemArmorLowerArmSO)ItemDatabase.GetItemById(itemIds[5].Split('|')[0]);
                inventory.lowerArmArmor = lowerArmArmor != null ? new BoughtItem(lowerArmArmor, int.Parse(itemIds[5].Split('|')[1])) : null;
            }

            // Attempt to parse hand armor
            if (itemIds[6] != "null")
            {
                var handArmor = (ItemArmorHandSO)ItemDatabase.GetItemById(itemIds[6].Split('|')[0]);
                inventory.handArmor = handArmor != null ? new BoughtItem(handArmor, int.Parse(itemIds[6].Split('|')[1])) : null;
            }

            // Attempt to parse hips armor
            if (itemIds[7] != "null")
            {
                var hipsArmor = (ItemArmorHipsSO)ItemDatabase.GetItemById(itemIds[7].Split('|')[0]);
                inventory.hipsArmor = hipsArmor != null ? new BoughtItem(hipsArmor, int.Parse(itemIds[7].Split('|')[1])) : null;
            }

            // Attempt to parse knee armor
            if (itemIds[8] != "null")
            {
                var kneeArmor = (ItemArmorKneeSO)ItemDatabase.GetItemById(itemIds[8].Split('|')[0]);
                inventory.kneeArmor = kneeArmor != null ? new BoughtItem(kneeArmor, int.Parse(itemIds[8].Split('|')[1])) : null;
            }

            // Attempt to parse boot armor
            if (itemIds[9] != "null")
            {
                var bootArmor = (ItemArmorBootSO)ItemDatabase.GetItemById(itemIds[9].Split('|')[0]);
                inventory.bootArmor = bootArmor != null ? new BoughtItem(bootArmor, int.Parse(itemIds[9].Split('|')[1])) : null;
            }

            // Attempt to parse attach back
            if (itemIds[10] != "null")
            {
                var attachBack = (ItemAttachmentBackSO)ItemDatabase.GetItemById(itemIds[10].Split('|')[0]);
                inventory.attachBack = attachBack != null ? new BoughtItem(attachBack, int.Parse(itemIds[10].Split('|')[1])) : null;
            }

            // Attempt to parse attach left
            if (itemIds[11] != "null")
            {
                var attachLeft = (ItemAttachmentLeftSO)ItemDatabase.GetItemById(itemIds[11].Split('|')[0]);
                inventory.attachLeft = attachLeft != null ? new BoughtItem(attachLeft, int.Parse(itemIds[11].Split('|')[1])) : null;
            }

            // Attempt to parse attach right
            if (itemIds[12] != "null")
            {
                var attachRight = (ItemAttachmentRightSO)ItemDatabase.GetItemById(itemIds[12].Split('|')[0]);
                inventory.attachRight = attachRight != null ? new BoughtItem(attachRight, int.Parse(itemIds[12].Split('|')[1])) : null;
            }
            // Storage is cleared only after every fixed slot has parsed, so the loop below then
            // appends to a fresh list.
            inventory.storedItems = new List<BoughtItem>();
        }
        catch
        {
            Debug.LogWarning("Character :: OnAfterDeserialize : Can't deserialize armors");
        }

        // Attempt to parse storage slots
        int startIndexForStorage = 13;  // Set the start index for storage slots
        // A failure here, such as a token without "|" or a count that is not a number, stops
        // storage at that token; items already added stay in the list.
        try
        {
            // Index 13 is the first token after the fixed slots. Example: 13 slots, 2 stored items
            // and the trailing empty token give Length 16, so i runs from 13 to 15 and skips 15.
            for (int i = startIndexForStorage; i < itemIds.Length; i++)
            {
                if (itemIds[i] != "")
                {
                    // Stored items are not cast to a slot type, so any kind of item may sit in
                    // storage.
                    var item = ItemDatabase.GetItemById(itemIds[i].Split('|')[0]);
                    int upgradeCount = int.Parse(itemIds[i].Split('|')[1]);

                    if (item != null)
                    {
                        inventory.storedItems.Add(new BoughtItem(item, upgradeCount));
                    }
                    else
                    {
                        // An unknown ID is logged and dropped instead of ending the loop.
                        Debug.LogWarning("Item with ID " + itemIds[i] + " not found.");
                    }
                }
            }

        }
        catch
        {
            Debug.LogWarning("Character :: OnAfterDeserialize : Can't deserialize storage slots");
        }

        // Attempt to deserialize objectives
        try
        {
            Debug.Log("Character :: OnAfterDeserialize : "+serializedObjectives);
            var saveManager = new SaveManager();
            // Each restored objective goes through AddObjective, so it is subscribed and attached
            // like a new one. A failure partway through keeps the objectives already added.
            var objectives = saveManager.DeserializeObjectives(serializedObjectives);
            foreach (Objective obj in objectives)
            {
                Debug.Log("Character :: OnAfterDeserialize : AddObjective : "+obj.ObjectiveName);
                AddObjective(obj);
            }
        }
        catch
        {
            Debug.LogWarning("Character :: OnAfterDeserialize : Can't deserialize objectives");
        }
    }

    /// <summary>
    /// The objective is listed, then its completion handler is hooked, then Attach runs. A
    /// completion raised during Attach is therefore already handled.
    /// </summary>
    public void AddObjective(Objective objective)
    {
        activeObjectives.Add(objective);
        // The lambda captures this objective, so the log names the one that completed. Adding the
        // same objective twice lists it twice and subscribes its handler twice.
        objective.OnObjectiveCompleted += () => OnObjectiveCompleted(objective);
        objective.Attach();  // This will start listening for relevant game events
    }

    private void OnObjectiveCompleted(Objective objective)
    {
        Debug.Log("Objective Complete: " + objective.ObjectiveName);
    }

    /// <summary>
    /// Runs for every new instance, including those made by the GameStatus field initializers.
    /// </summary>
    public Character()
    {
        id = Guid.NewGuid().ToString(); // Generate a new ID when creating a new Character
    }

    public string Id
    {
        get { return id; }
        set { id = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public string Model
    {
        get { return model; }
        set { model = value; }
    }

    public int Gold
    {
        get { return gold; }
        set { gold = value; }
    }

    public int Exp
    {
        get { return exp; }
        set { exp = value; }
    }

    public int Level
    {
        get { return level; }
        set { level = value; }
    }



    // Base EXP for level 1
    private int baseExp = 10;
    // Growth rate for EXP. A higher value means a steeper curve.
    private float growthRate = 2f;

    // Function to get EXP required for a specific level
    public int GetExpForLevel(int level)
    {
        // Levels below 1 need no experience; level 0 in actualLevelExp falls in this case.
        if (level < 1)
            return 0;

        // Curve: floor(baseExp + (level*10)^growthRate). With 10 and 2, level 1 needs 110, level 2
        // needs 410 and level 3 needs 910.
        return Mathf.FloorToInt(baseExp + Mathf.Pow(level * 10, growthRate));
    }

    /// <summary>
    /// Experience needed to leave the current level. gainExp compares the remaining exp against it,
    /// not a cumulative total.
    /// </summary>
    public int nextLevelExp
    {
        get
        {
            return GetExpForLevel(level + 1);
        }
    }

    public int actualLevelExp
    {
        get
        {
            return GetExpForLevel(level);
        }
    }

    // Strenght Multipliers

    public float actualLevelBaseMobExpMultiplier
    {
        get 
        {
            // Next-level experience divided by a level-scaled denominator, read as a percentage
            // above 100. next / denominator is integer division. Example at level 1: next is 410,
            // the denominator is (int)(10 + 3.0) = 13, and 410 / 13 = 31, giving 1.31.
            var next = GetExpForLevel(level + 1);
            var denominator = (int)(10 + (level + 1) * 1.5);
            var numerator = 100f + next / denominator;
            return numerator / 100f;
        }
    }
    
    /// <summary>
    /// Same formula as the experience multiplier, so the two always match. At level 0: 110 /
    /// (int)11.5 = 110 / 11 = 10, giving 1.10.
    /// </summary>
    public float actualLevelBaseMobHealthMultiplier
    {
        get
        {
            var next = GetExpForLevel(level + 1);
            var denominator = (int)(10 + (level + 1) * 1.5);
            var numerator = 100f + next / denominator;
            return numerator / 100f;
        }
    }

    /// <summary>
    /// Returns the mob experience multiplier unchanged, not a gold amount.
    /// </summary>
    public float actualLevelBaseGold
    {
        get
        {
            return actualLevelBaseMobExpMultiplier;
        }
    }


    /// <summary>
    /// Logs the experience needed for levels 1 to maxLevel, then the current progress. A maxLevel
    /// below 1 logs only the headers and the progress.
    /// </summary>
    public void DisplayExpTable(int maxLevel)
    {
        Debug.Log("========= EXP per level table =============");

        for (int i = 1; i <= maxLevel; i++)
        {
            Debug.Log($"Level {i}: {GetExpForLevel(i)} EXP needed");
        }

        Debug.Log("========= Actual =============");
        Debug.Log("LEVEL : " + level);
        Debug.Log("EXP : " + exp + " / " + nextLevelExp + " to lvl " + (level + 1));
    }

    /// <summary>
    /// Change listeners get the total before any level-up deduction. The loop subtracts each
    /// threshold and raises the level until the remainder is below the next one. Example at level 1
    /// with 0 exp, gaining 500: 500 &gt;= 410, so exp becomes 90 at level 2, and 90 &lt; 910 stops
    /// the loop. A large gain can cross several levels in one call.
    /// </summary>
    public void gainExp(int amount)
    {
        Debug.Log("Gaining " + amount + " EXP !");
        exp += amount;
        // The GameStatus counters accumulate across calls, and nothing in this class resets them.
        GameStatus.hasGainExp += amount;
        onExpChange?.Invoke(exp);
        while (nextLevelExp <= exp)
        {
            exp -= nextLevelExp;
            level++;
            // Set only to true here; clearing it is left to code outside this class.
            GameStatus.hasLevelUp = true;
            Debug.Log("LEVEL UP TO " + level + " !!!");
        }
    }

    /// <summary>
    /// Listeners receive the new total, while GameStatus accumulates only the amount gained.
    /// </summary>
    public void gainGold(int amount)
    {
        Debug.Log("Gaining " + amount + " gold !");
        gold += amount;
        onGoldChange?.Invoke(gold);
        GameStatus.hasGainGold += amount;
    }

    /// <summary>
    /// Copies the flag into GameStatus so both hold the same value. The log line prints even when
    /// killed is false.
    /// </summary>
    internal void killedBoss(bool killed)
    {
        Debug.Log("Character :: Killed the boss !");
        hasKilledBoss = killed;
        GameStatus.hasKilledBoss = hasKilledBoss;
    }

    /// <summary>
    /// The Gold setter raises no event, so this method lets listeners catch up after a direct
    /// assignment.
    /// </summary>
    internal void goldChanged()
    {
        onGoldChange?.Invoke(gold);
    }

    /// <summary>
    /// Always passes true; the argument carries no other information.
    /// </summary>
    internal void statsChanged()
    {
        onStatsChange?.Invoke(true);
    }


    /// <summary>
    /// Attack is the main-hand weapon's damages truncated to int. The second hand adds nothing, and
    /// an empty main hand gives 0.
    /// </summary>
    public int getAttack()
    {
        return (int)(inventory.mainHandWeapon != null ? (inventory.mainHandWeapon.baseItem as ItemWeaponSO).damages : 0);
    }

    /// <summary>
    /// Sums armor from the eight armor slots; weapons and attachment slots add nothing. The total
    /// is truncated once at the end, so 2.5 and 2.5 give 5, not 4.
    /// </summary>
    public int getDefense()
    {
        float defense=0;
        if (inventory.headArmor != null)
        {
            defense += (inventory.headArmor.baseItem as ItemArmorSO).armor;
        }
        if(inventory.chestArmor != null)
        {
            defense += (inventory.chestArmor.baseItem as ItemArmorSO).armor;
        }
        if (inventory.upperArmArmor != null)
        {
            defense += (inventory.upperArmArmor.baseItem as ItemArmorSO).armor;
        }
        if (inventory.lowerArmArmor != null)
        {
            defense += (inventory.lowerArmArmor.baseItem as ItemArmorSO).armor;
        }
        if (inventory.handArmor != null)
        {
            defense += (inventory.handArmor.baseItem as ItemArmorSO).armor;
        }
        if (inventory.hipsArmor != null)
        {
            defense += (inventory.hipsArmor.baseItem as ItemArmorSO).armor;
        }
        if (inventory.kneeArmor != null)
        {
            defense += (inventory.kneeArmor.baseItem as ItemArmorSO).armor;
        }
        if (inventory.bootArmor != null)
        {
            defense += (inventory.bootArmor.baseItem as ItemArmorSO).armor;
        }
        return (int)defense;
    }
}
