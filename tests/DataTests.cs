// Jobs 28-29: the character's save form (inventory string, objectives) through the cloud, and experience.
using System.Collections.Generic;
using System.Linq;
using ElriTro.CloudSave;
using Newtonsoft.Json;
using Xunit;

public class DataTests
{
    /// <summary>
    /// The thirteen equipment slots in save order, each written as id|upgrades followed by a comma;
    /// stored items are appended in the same form after them.
    /// </summary>
    const string Slots = "sword_02|2,staff_01|0,Helmet_01|0,Chest_01|1,UpperArm_01|0,LowerArm_01|0,Hands_01|0,Hips_02|0,Knees_01|0,Boots_02|0,Cape_01|0,Pouch_01|0,Lantern_01|0,";

    static BoughtItem Item(string id, int upgrades = 0) => new BoughtItem(ItemDatabase.GetItemById(id), upgrades);

    static string Inventory(Character character)
    {
        // OnBeforeSerialize fills the private serializedInventory field, which is then read back
        // through reflection.
        character.OnBeforeSerialize();
        return (string)SceneKit.Get(character, "serializedInventory");
    }

    static Character Read(string inventory)
    {
        var character = new Character();
        // Only the two private save fields are set; objectives are given an empty JSON array so
        // that OnAfterDeserialize has valid input to parse.
        SceneKit.Set(character, "serializedInventory", inventory);
        SceneKit.Set(character, "serializedObjectives", "[]");
        character.OnAfterDeserialize();
        return character;
    }

    [Fact]
    public void Job28_GearStorageAndObjectivesSurviveTheCloud()
    {
        TestKit.NewHost();
        // The sign-up leaves this client signed in, which is what the save below writes to.
        GameStatus.cloudSave.SignUp("ann", "pw");
        var hero = AccountTests.Hero("Ayla", 3);
        var inv = hero.inventory;
        (inv.mainHandWeapon, inv.secondHandWeapon, inv.headArmor, inv.chestArmor) = (Item("sword_02", 2), Item("staff_01"), Item("Helmet_01"), Item("Chest_01", 1));
        (inv.upperArmArmor, inv.lowerArmArmor, inv.handArmor, inv.hipsArmor) = (Item("UpperArm_01"), Item("LowerArm_01"), Item("Hands_01"), Item("Hips_02"));
        (inv.kneeArmor, inv.bootArmor, inv.attachBack, inv.attachLeft, inv.attachRight) = (Item("Knees_01"), Item("Boots_02"), Item("Cape_01"), Item("Pouch_01"), Item("Lantern_01"));
        inv.storedItems.AddRange(new[] { Item("sword_01", 3), Item("Chest_00") });
        hero.AddObjective(new KillObjective { ObjectiveName = "Bones", TargetQuantity = 5, CurrentQuantity = 2, enemyName = "Skeleton Slave", enemyType = ObjectiveTemplate.ObjectiveTarget.KillSkeletons });
        hero.AddObjective(new LockpickObjective { ObjectiveName = "Locks", TargetQuantity = 3, CurrentQuantity = 1 });
        hero.Gold = 120;
        GameStatus.characterList = new() { hero, AccountTests.Hero("Brom") };
        GameStatus.SaveCharactersToCloud();

        // A fresh cloud client that has to sign in again ensures the characters are read back from
        // the cloud rather than from memory.
        GameStatus.cloudSave = new CloudSave();
        GameStatus.cloudSave.SignIn("ann", "pw");
        GameStatus.LoadCharactersFromCloudAsync().Wait();
        var back = GameStatus.characterList[0];
        Assert.Equal((hero.Id, "Ayla", 3, 120, "head_02"), (back.Id, back.Name, back.Level, back.Gold, back.selectedHead));
        // The round trip is expected to keep every slot with its upgrade count, followed by the
        // two stored items in their original order.
        Assert.Equal(Slots + "sword_01|3,Chest_00|0,", Inventory(back));
        Assert.Equal(new[] { "Kill Skeleton Slave (2/5)", "Pick locks (1/3)" }, back.activeObjectives.Select(o => o.getProgressText()));
        // After loading, a kill event for the matching enemy name still reaches the restored kill
        // objective, moving it from 2 to 3.
        Enemy.OnEnemyDied("Skeleton Slave");
        Assert.Equal(3, back.activeObjectives[0].CurrentQuantity);
        Assert.Equal("Brom", GameStatus.characterList[1].Name);
    }

    [Fact]
    public void InventoryStringReadsSlotsAndStorage_UnknownIdDropped()
    {
        // An empty character writes "null," once for each of the 13 slots and stores nothing.
        var empty = string.Concat(Enumerable.Repeat("null,", 13));
        Assert.Equal(empty, Inventory(new Character()));
        // Thirteen slot entries are read: Helmet_99 is unknown, so the head slot becomes null. The
        // rest is storage, where the unknown nothing_99 is dropped and the other two items are
        // kept.
        var character = Read("sword_01|4,null,Helmet_99|0,Chest_00|0" + string.Concat(Enumerable.Repeat(",null", 9)) + ",sword_02|2,nothing_99|1,Boots_01|0,");
        Assert.Equal(("sword_01", 4, "Chest_00"), (character.inventory.mainHandWeapon.baseItem.id, character.inventory.mainHandWeapon.upgradeCount, character.inventory.chestArmor.baseItem.id));
        Assert.Null(character.inventory.headArmor);
        // Writing the character again shows the unknown helmet as null, in the third position.
        Assert.StartsWith("sword_01|4,null,null,Chest_00|0,", Inventory(character));
        Assert.Equal(new[] { "sword_02|2", "Boots_01|0" }, character.inventory.storedItems.Select(i => i.baseItem.id + "|" + i.upgradeCount));
    }

    public static TheoryData<Objective, string> Objectives => new TheoryData<Objective, string>
    {
        { new KillObjective { ObjectiveName = "Ghosts", TargetQuantity = 4, CurrentQuantity = 1, enemyName = "Phantom" }, "Kill Phantom (1/4)" },
        { new CollectObjective { ObjectiveName = "Gold", TargetQuantity = 50, CurrentQuantity = 20, itemName = "Gold", itemType = ObjectiveTemplate.ObjectiveTarget.CollectGold }, "Collect Gold (20/50)" },
        { new LockpickObjective { ObjectiveName = "Locks", TargetQuantity = 2 }, "Pick locks (0/2)" },
        { new SolveObjective { ObjectiveName = "Puzzles", TargetQuantity = 1, CurrentQuantity = 1 }, "Solve puzzles (1/1)" },
    };

    [Theory]
    [MemberData(nameof(Objectives))]
    public void ObjectiveGoesThroughItsConverterAndBack(Objective objective, string progress)
    {
        var json = new SaveManager().SerializeObjectives(new List<Objective> { objective });
        // The match expects each objective to be written with its short type name as a "Type"
        // field, formatted with a space after the colon.
        Assert.Contains("\"Type\": \"" + objective.GetType().Name + "\"", json);
        var back = new SaveManager().DeserializeObjectives(json).Single();
        Assert.IsType(objective.GetType(), back);
        Assert.Equal((objective.ObjectiveName, progress), (back.ObjectiveName, back.getProgressText()));
    }

    [Fact]
    public void MissingObjectiveFieldsReadAsDefaults()
    {
        // Each item carries only its type, plus a name for the collect objective, so every other
        // field has to fall back to its default.
        var back = new SaveManager().DeserializeObjectives("[{\"Type\":\"KillObjective\"},{\"Type\":\"CollectObjective\",\"ObjectiveName\":\"C\"},{\"Type\":\"SolveObjective\"}]");
        Assert.Equal(ObjectiveTemplate.ObjectiveTarget.KillGhosts, ((KillObjective)back[0]).enemyType);
        Assert.Equal(ObjectiveTemplate.ObjectiveTarget.CollectChests, ((CollectObjective)back[1]).itemType);
        // With both quantities at 0, each objective already reads as complete.
        Assert.All(back, o => Assert.True(o.TargetQuantity == 0 && o.CurrentQuantity == 0 && o.IsComplete));
        Assert.Null(back[0].ObjectiveName);
    }

    [Theory]
    [InlineData("{\"ObjectiveName\":\"X\"}", "Type discriminator is missing.")]
    [InlineData("{\"Type\":\"System.String\"}", "Unknown type: System.String")]
    [InlineData("{\"Type\":\"NoSuchObjective\"}", "Unknown type: NoSuchObjective")]
    public void ObjectiveConverterRejectsAMissingOrForeignType(string item, string message)
    {
        // A missing Type, a type that is not an objective, and an unknown type name each fail with
        // their own message.
        var e = Assert.Throws<JsonSerializationException>(() => new SaveManager().DeserializeObjectives("[" + item + "]"));
        Assert.Equal(message, e.Message);
    }

    /// <summary>An objective kind with no converter of its own, so the Objective one handles it.</summary>
    class WaitObjective : Objective
    {
        public WaitObjective() : base("", 0)
        {
        }

        /// <summary>
        /// The reward simply equals the target quantity.
        /// </summary>
        public override int GetRewardAmount() => TargetQuantity;

        public override void DebugProgress()
        {
        }

        public override void Attach()
        {
        }

        public override string getProgressText() => $"Wait ({CurrentQuantity}/{TargetQuantity})";

        public override void InitializeFromTemplate(ObjectiveTemplate template)
        {
        }
    }

    [Fact]
    public void AKindWithoutItsOwnConverterGoesThroughTheObjectiveOneAndBack()
    {
        var json = new SaveManager().SerializeObjectives(new List<Objective> { new WaitObjective { ObjectiveName = "W", TargetQuantity = 3, CurrentQuantity = 1 } });
        // With no converter of its own, the objective is written with its assembly-qualified type
        // name, and that name resolves back to the same class.
        Assert.Contains(typeof(WaitObjective).AssemblyQualifiedName, json);
        var back = new SaveManager().DeserializeObjectives(json).Single();
        Assert.Equal(("W", "Wait (1/3)"), (Assert.IsType<WaitObjective>(back).ObjectiveName, back.getProgressText()));
    }

    [Fact]
    public void ObjectiveConverterReadsAnAssemblyQualifiedType()
    {
        // An assembly-qualified type name is read as well as a short one; the fields left out keep
        // their defaults, so the progress shows 0 of 2.
        var json = "[{\"Type\":\"" + typeof(SolveObjective).AssemblyQualifiedName + "\",\"ObjectiveName\":\"P\",\"TargetQuantity\":2}]";
        Assert.Equal("Solve puzzles (0/2)", new SaveManager().DeserializeObjectives(json).Single().getProgressText());
    }

    [Fact]
    public void Job29_GainExpCrossesSeveralLevelsAndKeepsTheOverflow()
    {
        TestKit.NewHost();
        var hero = new Character();
        var seen = 0;
        hero.onExpChange += exp => seen = exp;
        // Worked trace: 1000 experience from level 0 pays 110 to reach level 1 and 410 to reach
        // level 2, which leaves 480; the handler receives the full 1000.
        hero.gainExp(1000);
        Assert.Equal((2, 1000 - 110 - 410, 1000), (hero.Level, hero.Exp, seen));
        Assert.True(GameStatus.hasLevelUp);
        Assert.Equal(1000, GameStatus.hasGainExp);
        // Adding 429 brings experience to 909, which is still short of the next level, so Level
        // stays 2.
        hero.gainExp(909 - 480);
        Assert.Equal((2, 909), (hero.Level, hero.Exp));
    }

    [Theory]
    [InlineData(0, 0, 110, 1.10f)]
    [InlineData(9, 8110, 10010, 5.00f)]
    public void LevelMultipliersFollowTheExpCurve(int level, int levelExp, int nextExp, float multiplier)
    {
        var hero = new Character { Level = level };
        // Worked values: level 0 spans 0 to 110 with multipliers of 1.10, and level 9 spans 8110
        // to 10010 with multipliers of 5.00; all three multipliers are expected to be equal.
        Assert.Equal((levelExp, nextExp), (hero.actualLevelExp, hero.nextLevelExp));
        Assert.Equal(multiplier, hero.actualLevelBaseMobExpMultiplier, 3);
        Assert.Equal(multiplier, hero.actualLevelBaseMobHealthMultiplier, 3);
        Assert.Equal(multiplier, hero.actualLevelBaseGold, 3);
    }
}
