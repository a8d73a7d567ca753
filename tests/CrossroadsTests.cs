// Tests of the Crossroads hub (jobs 10-17) through the host example's scene, then the rules they rest on.
using System;
using System.Linq;
using MalbersAnimations.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CrossroadsTests
{
    static ItemSO Item(string id) => ItemDatabase.GetItemById(id);

    static string Text(string path) => TestKit.Find<TMP_Text>(path).text;

    static bool Shown(string path) => Host.Resolve(path) != null && Host.Resolve(path).activeInHierarchy;

    static CrossroadsStateId State => CrossRoads.Instance.stateMachine.currentState;

    /// <summary>A signed-in account whose hero wears the starter gear, optionally changed, arriving at the Crossroads.</summary>
    static Host Arrive(Action<Character> setup = null)
    {
        // Each call starts a fresh host, so the account, character list and scene state below are
        // built anew for every test.
        var host = TestKit.NewHost();
        // The account is signed up before the scene loads, because the arrival test reads the
        // character list back from this same cloud account.
        GameStatus.cloudSave.SignUp("ayla", "secret").Wait();
        // These starting values are what the later assertions count from: 250 gold, 60 experience
        // and level 1.
        var hero = new Character { Name = "Ayla", Gold = 250, Exp = 60, Level = 1, selectedPreset = "female_01", selectedHead = "head_02", selectedEyebrow = "eyebrow_01", selectedHair = "hair_long" };
        hero.inventory.equipWeaponMainHand(new BoughtItem(Item("sword_01")));
        hero.inventory.equipArmorChest(new BoughtItem(Item("Chest_00")));
        hero.inventory.equipArmorHips(new BoughtItem(Item("Hips_01")));
        hero.inventory.equipArmorBoots(new BoughtItem(Item("Boots_01")));
        // The optional setup runs after the starter gear is equipped but before the hero is
        // registered and the scene loads, so whatever it changes is already in place when the
        // Crossroads starts.
        setup?.Invoke(hero);
        GameStatus.characterList.Add(hero);
        GameStatus.playerCharacter = hero;
        host.Run("load Crossroads");
        return host;
    }

    [Fact]
    public void ArrivalSavesAndShowsTheCharacter()
    {
        Arrive();
        // Reading the list back from the cloud proves that arriving at the Crossroads saved the
        // character without any explicit save call.
        var saved = GameStatus.cloudSave.Load<CharListWrapper>("characters").Result;
        Assert.Equal("Ayla", saved.characters.Single().Name);
        Assert.Equal("250", Text("Canvas/HUD/Gold"));
        // The HUD is expected to show one more than the stored Level: a level 1 hero displays "2".
        Assert.Equal("2", Text("Canvas/HUD/Exp/Level"));
        // The bar is expected to equal experience divided by nextLevelExp, here 60 / nextLevelExp,
        // compared to three decimal places.
        Assert.Equal(60f / GameStatus.playerCharacter.nextLevelExp, TestKit.Find<Slider>("Canvas/HUD/Exp/Bar").value, 3);
        // Expected HUD stats for the starter gear: 10 attack from sword_01 and 4 defense from the
        // three armour pieces.
        Assert.Equal("10", Text("Canvas/HUD/Stats/Attack"));
        Assert.Equal("4", Text("Canvas/HUD/Stats/Defense"));
        Assert.True(Shown("Player/Avatar/Visual/Armour/Chest_00"));
        Assert.True(Shown("Player/Avatar/Visual/female_01/head_02"));
        // Arrival is expected to draw three objectives with distinct names, one HUD row each, with
        // the first row showing the first objective's progress text.
        Assert.Equal(3, GameStatus.playerCharacter.activeObjectives.Select(o => o.ObjectiveName).Distinct().Count());
        var rows = Host.Resolve("Canvas/HUD/Objectives/List").transform;
        Assert.Equal(3, rows.childCount);
        Assert.Equal(GameStatus.playerCharacter.activeObjectives[0].getProgressText(), rows.GetChild(0).GetComponentInChildren<TMP_Text>().text);
    }

    [Fact]
    public void PauseInventoryAndSettingsStatesShowHideAndLock()
    {
        var host = Arrive();
        // Pressing Inventory while paused must not open the inventory over the pause menu.
        host.Run("press Pause", "press Inventory");
        Assert.True(Shown("Canvas/PauseMenu"));
        Assert.False(Shown("Canvas/Inventory"));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // While paused, the cursor is expected to be free and the player's movement locked.
        Assert.True(TestKit.Find<MAnimal>("Player").LockMovement);
        host.Run("click Canvas/PauseMenu/Settings");
        Assert.True(SceneManager.GetSceneByName("Settings").isLoaded);
        // The first Pause press leaves Settings for the pause menu and unloads the additive
        // Settings scene; the second resumes play, relocking the cursor and unlocking movement.
        host.Run("press Pause", "press Pause");
        Assert.False(SceneManager.GetSceneByName("Settings").isLoaded);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(TestKit.Find<MAnimal>("Player").LockMovement);
        host.Run("press Inventory");
        Assert.True(Shown("Canvas/Inventory"));
        // With the inventory open, the third-person camera follow script is expected to be
        // disabled.
        Assert.False(TestKit.Find<ThirdPersonFollowTarget>("Player/CameraTarget").enabled);
        // Pause from Inventory closes the inventory and returns to Normal rather than pausing,
        // matching the table in the theory test below.
        host.Run("press Pause");
        Assert.False(Shown("Canvas/Inventory"));
        Assert.Equal(CrossroadsStateId.Normal, State);
        // The two-second wait gives the main menu scene time to become active after the button is
        // clicked.
        host.Run("press Pause", "click Canvas/PauseMenu/MainMenu", "wait 2");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LeavingAScenesDropsItsHandlersFromTheCharacterAndTheCloud()
    {
        // A stored chest piece gives the later inventory click something to equip, which raises
        // the equip event being counted.
        var host = Arrive(hero => hero.inventory.storedItems.Add(new BoughtItem(Item("Chest_01"))));
        // References to the first scene's HUD widgets are kept so that, after the reload, the test
        // can check they no longer react to character changes.
        var old = new[] { "Canvas/HUD/Gold", "Canvas/HUD/Stats/Defense" }.Select(TestKit.Find<TMP_Text>).ToArray();
        var oldBar = TestKit.Find<Slider>("Canvas/HUD/Exp/Bar");
        var fill = oldBar.value;
        // Going to the main menu and back replaces every scene object, while the character in
        // GameStatus stays the same.
        host.Run("load MainMenu", "load Crossroads");
        var log = new System.IO.StringWriter();
        var console = Console.Out;
        // Console output is captured only around the gold, experience and equip changes, and
        // restored before the assertions run.
        Console.SetOut(log);
        var hero = GameStatus.playerCharacter;
        hero.gainGold(5);
        hero.gainExp(hero.nextLevelExp);
        host.Run("press Inventory", "click Canvas/Inventory/Stored/Item(Clone)");
        Console.SetOut(console);
        // The old HUD texts and bar keep their pre-reload values, so the handlers of the unloaded
        // scene no longer receive gold or experience changes.
        Assert.Equal(new[] { "250", "4" }, old.Select(t => t.text));
        Assert.Equal(fill, oldBar.value);
        // Splitting on the log text yields one more piece than there are occurrences, so this
        // expects exactly one equip log line for each live PlayerSkin.
        Assert.Equal(UnityEngine.Object.FindObjectsByType<PlayerSkin>(FindObjectsSortMode.None).Length, log.ToString().Split("PlayerSkin :: Inventory_onEquiped").Length - 1);
        // The private onSavingStart field on the cloud client is read by reflection; a null field
        // counts as having no handlers.
        var saving = (Delegate)typeof(ElriTro.CloudSave.CloudSave).GetField("onSavingStart", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(GameStatus.cloudSave);
        Assert.DoesNotContain(saving?.GetInvocationList() ?? new Delegate[0], d => d.Target is MainMenuUI);
    }

    [Fact]
    public void PauseExitSavesAndQuits()
    {
        var host = Arrive();
        // Gold is changed after arrival, so only a save made on exit can carry 777 into the cloud.
        GameStatus.playerCharacter.Gold = 777;
        host.Run("press Pause", "click Canvas/PauseMenu/Exit");
        Assert.True(Application.QuitRequested);
        Assert.Equal(777, GameStatus.cloudSave.Load<CharListWrapper>("characters").Result.characters[0].Gold);
    }

    [Fact]
    public void ReturnShowsLootCompletedObjectivesLevelUpAndANewBatch()
    {
        // The objective is kept outside the setup so the test can later check that it was removed
        // from the active list.
        var done = new KillObjective();
        var host = Arrive(hero =>
        {
            done.InitializeFromTemplate(Resources.Load<ObjectiveTemplate>("ObjectiveTemplates/KillSkeletons"));
            done.CurrentQuantity = done.TargetQuantity;
            hero.AddObjective(done);
            // These static flags are set before the scene loads, which is when the Crossroads
            // reads them to show the loot and level-up alerts.
            GameStatus.hasGainGold = 40;
            GameStatus.hasGainExp = 90;
            GameStatus.hasLevelUp = true;
        });
        Assert.True(Shown("Canvas/LootAlert"));
        Assert.Equal("40", Text("Canvas/LootAlert/Gold"));
        Assert.Equal("90", Text("Canvas/LootAlert/Exp"));
        var hero = GameStatus.playerCharacter;
        // The expected reward is worked out before any waiting, from the level multiplier times
        // the target quantity, truncated to an int.
        var reward = (int)(hero.actualLevelBaseMobExpMultiplier * done.TargetQuantity);
        // The loot alert is shown first; waiting 7.5 seconds is expected to bring up the
        // objective-completed alert.
        host.Run("wait 7.5");
        Assert.True(Shown("Canvas/ObjectiveAlert"));
        Assert.Equal("Completed : Kill skeletons", Text("Canvas/ObjectiveAlert/Text"));
        Assert.Equal((reward.ToString(), reward.ToString()), (Text("Canvas/ObjectiveAlert/Gold"), Text("Canvas/ObjectiveAlert/Exp")));
        // Gold and experience both rise by the same reward, from the starting 250 and 60.
        Assert.Equal((250 + reward, 60 + reward), (hero.Gold, hero.Exp));
        host.Run("wait 6");
        Assert.True(Shown("Canvas/LevelUpAlert"));
        // The completed objective is dropped and replaced by a new one, so three stay active.
        Assert.Equal(3, hero.activeObjectives.Count);
        Assert.DoesNotContain(done, hero.activeObjectives);
        host.Run("wait 7");
        Assert.False(Shown("Canvas/LevelUpAlert"));
        // Once the level-up alert hides, the hasLevelUp flag is expected to be cleared as well.
        Assert.False(GameStatus.hasLevelUp);
    }

    [Fact]
    public void InteractOpensTheShopFacingTheTraderAndTheInventoryFacingTheChest()
    {
        var host = Arrive();
        host.Run("press Interact");
        Assert.Equal(CrossroadsStateId.Normal, State);
        // Pressing Interact with nothing nearby leaves the state Normal and is expected to reset
        // the interact input flag.
        Assert.False(CrossRoads.Instance._input.interact);
        // The crate sits on the interact layer but is neither the trader nor the chest, so
        // pressing Interact beside it must leave the state Normal.
        var crate = new GameObject("Crate") { layer = CrossroadsScene.InteractLayer };
        crate.AddComponent<BoxCollider>().transform.position = new Vector3(2, 1, 6);
        host.Run("move Player 2 0 5 0", "press Interact", "move Player 4 0 5 0", "wait 0.1");
        Assert.Equal(CrossroadsStateId.Normal, State);
        // The player positions used here and below place it by the trader, then by the chest; the
        // shop is closed before the chest is tried.
        host.Run("move Player 0 0 5 0", "press Interact");
        Assert.Equal(CrossroadsStateId.Store, State);
        Assert.True(Shown("Canvas/Shop"));
        host.Run("wait 0.1", "click Canvas/Shop/Close", "move Player 4 0 5 0", "press Interact");
        Assert.Equal(CrossroadsStateId.Inventory, State);
        Assert.True(Shown("Canvas/Inventory"));
    }

    [Fact]
    public void ClickingAStoredItemEquipsItAndStoresTheReplacedOne()
    {
        var host = Arrive(hero => hero.inventory.storedItems.Add(new BoughtItem(Item("Chest_01"))));
        host.Run("press Inventory");
        Assert.Equal("Chest_01", Text("Canvas/Inventory/Stored/Item(Clone)/Name"));
        host.Run("click Canvas/Inventory/Stored/Item(Clone)");
        var inventory = GameStatus.playerCharacter.inventory;
        Assert.Equal("Chest_01", inventory.chestArmor.baseItem.id);
        // Equipping from storage swaps items: the new piece leaves storage and the piece it
        // replaced takes its place there.
        Assert.Equal("Chest_00", inventory.storedItems.Single().baseItem.id);
        Assert.Equal("Chest_01", Text("Canvas/Inventory/Slots/Chest/Name"));
        Assert.Equal("Chest_00", Text("Canvas/Inventory/Stored/Item(Clone)/Name"));
        // Defense is expected to go from the starter 4 to 8 with Chest_01, and the avatar switches
        // to the matching armour mesh.
        Assert.Equal("8", Text("Canvas/Inventory/Stats/Defense"));
        Assert.True(Shown("Player/Avatar/Visual/Armour/Chest_01"));
        Assert.False(Shown("Player/Avatar/Visual/Armour/Chest_00"));
        // Hovering over the stored row, which now holds Chest_00, shows its details compared
        // against the equipped Chest_01.
        host.Run("send Canvas/Inventory/Stored/Item(Clone) OnPointerEnter");
        Assert.True(Shown("Canvas/Inventory/Stored/Item(Clone)/Details"));
        Assert.Equal("Chest_01", Text("Canvas/Inventory/Stored/Item(Clone)/Compare/Name"));
    }

    [Fact]
    public void AnArmourAssetWithoutASlotInItsDataComparesAndEquipsInItsOwnSlot()
    {
        // The boots asset is built in code with only an id, a name and an empty list set, so its
        // slot can come only from its asset type.
        var boots = ScriptableObject.CreateInstance<ItemArmorBootSO>();
        (boots.id, boots.name, boots.otherElementsNames) = ("Boots_03", "Boots_03", new());
        var host = Arrive(hero => hero.inventory.storedItems.Add(new BoughtItem(boots)));
        host.Run("press Inventory", "send Canvas/Inventory/Stored/Item(Clone) OnPointerEnter");
        // The comparison is expected to use the equipped Boots_01, and clicking puts the very same
        // asset into the boot slot.
        Assert.Equal("Boots_01", Text("Canvas/Inventory/Stored/Item(Clone)/Compare/Name"));
        host.Run("click Canvas/Inventory/Stored/Item(Clone)");
        Assert.Same(boots, GameStatus.playerCharacter.inventory.bootArmor.baseItem);
    }

    [Fact]
    public void BuyingEquipsShowsThePopupForThreeSecondsAndClosesTheShop()
    {
        var host = Arrive();
        host.Run("move Player 0 0 5 0", "press Interact", "wait 0.1");
        // Shop rows are numbered "#1" to "#30"; the first whose name reads sword_02 is picked, and
        // First throws if there is none.
        var row = Enumerable.Range(1, 30).Select(i => "Canvas/Shop/List/Item(Clone)#" + i).First(p => Text(p + "/Name") == "sword_02");
        host.Run("click " + row);
        var inventory = GameStatus.playerCharacter.inventory;
        Assert.Equal("sword_02", inventory.mainHandWeapon.baseItem.id);
        Assert.Equal("sword_01", inventory.storedItems.Single().baseItem.id);
        Assert.Equal("sword_02", Text("Canvas/ItemBought/Name"));
        // Buying returns the state to Normal and closes the shop; the bought-item popup stays
        // visible until three seconds have passed.
        Assert.Equal(CrossroadsStateId.Normal, State);
        Assert.False(Shown("Canvas/Shop"));
        host.Run("wait 3");
        Assert.False(Shown("Canvas/ItemBought"));
    }

    [Fact]
    public void ForgeUpgradesTheMeleeWeaponAndShowsDamagesAndPrice()
    {
        // Worked trace: 8000 gold pays 2000 for the first forge and then 6000 for the second,
        // leaving 0, so the third click cannot pay 18000 and leaves upgradeCount at 2.
        var host = Arrive(hero => hero.Gold = 8000);
        host.Run("move Player -4 0 5 0", "press Interact", "wait 0.1");
        // Before forging, the page shows the current damage of 10, the next damage of 20 and the
        // price of 2000.
        Assert.Equal(("10", "20", "2000"), (Text("Canvas/Forge/Before/Damage"), Text("Canvas/Forge/After/Damage"), Text("Canvas/Forge/Price")));
        host.Run("click Canvas/Forge/Forge", "click Canvas/Forge/Forge", "click Canvas/Forge/Forge");
        Assert.Equal((2, "0"), (GameStatus.playerCharacter.inventory.mainHandWeapon.upgradeCount, Text("Canvas/HUD/Gold")));
        Assert.Equal(("30", "40", "18000"), (Text("Canvas/Forge/Before/Damage"), Text("Canvas/Forge/After/Damage"), Text("Canvas/Forge/Price")));
    }

    [Fact]
    public void ForgeWithoutAWeaponDoesNothing()
    {
        var host = Arrive();
        // The weapon is removed after arrival, so the forge opens with no main-hand weapon.
        GameStatus.playerCharacter.inventory.mainHandWeapon = null;
        host.Run("move Player -4 0 5 0", "press Interact", "click Canvas/Forge/Forge");
        Assert.Null(GameStatus.playerCharacter.inventory.mainHandWeapon);
        // The forge is expected to report the Store state and stay open after the click, while the
        // weapon slot stays null.
        Assert.Equal(CrossroadsStateId.Store, State);
    }

    [Fact]
    public void StandingInTheGateLoadsTheDungeonAndLeavingCancels()
    {
        var host = Arrive();
        // Standing in the gate for two seconds and then stepping out must not load the dungeon.
        host.Run("move Player 0 0 -8", "wait 2", "move Player 0 0 0", "wait 2");
        Assert.Equal("Crossroads", SceneManager.GetActiveScene().name);
        // Standing in the gate for 4.7 seconds in total is expected to end with the Dungeon scene
        // active.
        host.Run("move Player 0 0 -8", "wait 3.2", "wait 1.5");
        Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(CrossroadsStateId.Normal, CrossroadsStateId.Pause, CrossroadsStateId.Inventory)]
    [InlineData(CrossroadsStateId.Pause, CrossroadsStateId.Normal, CrossroadsStateId.Pause)]
    [InlineData(CrossroadsStateId.Settings, CrossroadsStateId.Pause, CrossroadsStateId.Settings)]
    [InlineData(CrossroadsStateId.Inventory, CrossroadsStateId.Normal, CrossroadsStateId.Normal)]
    [InlineData(CrossroadsStateId.Store, CrossroadsStateId.Normal, CrossroadsStateId.Store)]
    public void PauseAndInventoryPressesFromEachState(CrossroadsStateId from, CrossroadsStateId afterPause, CrossroadsStateId afterInventory)
    {
        Arrive();
        var crossRoads = CrossRoads.Instance;
        // The state is forced directly, so each press is measured from a known starting state
        // without going through the UI.
        crossRoads.stateMachine.ChangeState(from);
        crossRoads.PausePressed();
        Assert.Equal(afterPause, State);
        // The state is reset before the Inventory press so that the Pause press above does not
        // affect it.
        crossRoads.stateMachine.ChangeState(from);
        crossRoads.InventoryPressed();
        Assert.Equal(afterInventory, State);
        // The cursor is expected to be locked only when the resulting state is Normal, and free in
        // every other state.
        Assert.Equal(afterInventory == CrossroadsStateId.Normal ? CursorLockMode.Locked : CursorLockMode.None, Cursor.lockState);
    }

    [Theory]
    [InlineData("axe_01")]
    [InlineData("Cape_01")]
    public void EquippingAWeaponOrAttachmentFromStorageReturnsTheReplacedItem(string stored)
    {
        var host = Arrive(hero =>
        {
            // The cape equipped here carries one upgrade while the stored item has none, so the
            // upgradeCount of 0 checked below belongs to the newly equipped item.
            hero.inventory.equipAttachBack(new BoughtItem(Item("Cape_01"), 1));
            hero.inventory.storedItems.Add(new BoughtItem(Item(stored)));
        });
        var inventory = GameStatus.playerCharacter.inventory;
        BoughtItem Slot() => stored == "Cape_01" ? inventory.attachBack : inventory.mainHandWeapon;
        // The replaced item must return to storage as the same instance, not as a copy.
        var replaced = Slot();
        host.Run("press Inventory", "click Canvas/Inventory/Stored/Item(Clone)");
        Assert.Same(replaced, inventory.storedItems.Single());
        Assert.Equal((stored, 0), (Slot().baseItem.id, Slot().upgradeCount));
    }

    [Fact]
    public void AttackIsTheMainWeaponsDamagesAndDefenseSumsTheBodyArmourTruncated()
    {
        var hero = new Character();
        // A character with no gear has 0 attack and 0 defense.
        Assert.Equal((0, 0), (hero.getAttack(), hero.getDefense()));
        var inventory = hero.inventory;
        inventory.mainHandWeapon = new BoughtItem(Item("sword_02"), 3);
        inventory.headArmor = new BoughtItem(Item("Helmet_01"));
        inventory.chestArmor = new BoughtItem(Item("Chest_01"));
        inventory.upperArmArmor = new BoughtItem(Item("UpperArm_01"));
        inventory.lowerArmArmor = new BoughtItem(Item("LowerArm_01"));
        inventory.handArmor = new BoughtItem(Item("Hands_01"));
        inventory.hipsArmor = new BoughtItem(Item("Hips_02"));
        inventory.bootArmor = new BoughtItem(Item("Boots_02"));
        inventory.attachBack = new BoughtItem(Item("Cape_01"));
        // With these items, attack is expected to be 18 for sword_02 with three upgrades, and
        // defense 20 in total from the body armour.
        Assert.Equal((18, 20), (hero.getAttack(), hero.getDefense()));
    }

    [Fact]
    public void ObjectiveManagerDrawsThreeDistinctTemplatesValidAtThePlayersLevel()
    {
        // Level 0 limits the draw to the templates that are valid at that level; these three names
        // are expected.
        Arrive(hero => hero.Level = 0);
        var names = GameStatus.playerCharacter.activeObjectives.Select(o => o.ObjectiveName).OrderBy(n => n);
        Assert.Equal(new[] { "Collect gold", "Kill skeletons", "Open chests" }, names);
    }

    [Fact]
    public void IncrementProgressClampsAndRaisesCompletionOnce()
    {
        var objective = new SolveObjective { TargetQuantity = 3 };
        var raised = 0;
        objective.OnObjectiveCompleted += () => raised++;
        // 2 of 3 is not yet complete; adding 5 then clamps the count to 3, and the final increment
        // must not raise completion a second time.
        objective.IncrementProgress(2);
        Assert.Equal(0, raised);
        objective.IncrementProgress(5);
        objective.IncrementProgress();
        Assert.Equal((3, 1), (objective.CurrentQuantity, raised));
    }

    [Fact]
    public void TheGoldObjectiveRewardsATenthOfItsTarget()
    {
        var gold = new CollectObjective { itemType = ObjectiveTemplate.ObjectiveTarget.CollectGold, TargetQuantity = 259 };
        var chests = new CollectObjective { itemType = ObjectiveTemplate.ObjectiveTarget.CollectChests, TargetQuantity = 4 };
        // The gold reward is a tenth of the target, truncated, so 259 gives 25; the chest
        // objective's reward is expected to equal its target of 4.
        Assert.Equal((25, 4), (gold.GetRewardAmount(), chests.GetRewardAmount()));
    }
}
