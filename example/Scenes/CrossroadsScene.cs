// Host example: the Crossroads hub scene (player, trader, blacksmith, chest, magic gate, HUD, shop, forge, inventory and alerts) as the engine's scene file would build it.
using System.Linq;
using ElriTro.Utils;
using MalbersAnimations;
using MalbersAnimations.Controller;
using MalbersAnimations.IK;
using MalbersAnimations.Weapons;
using StarterAssets;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the Crossroads hub in code: objects, serialized fields set by name, and input actions for
/// Host.
/// </summary>
public static class CrossroadsScene
{
    /// <summary>The layer the trader, blacksmith and chest sit on, the one PlayerCrossroadsAgent's ray looks for.</summary>
    public const int InteractLayer = 6;

    /// <summary>Each weapon item gets a placeholder prefab (melee ones holding the MMelee that AutoApplySkinFromCharacter reads).</summary>
    public static void RegisterPrefabs()
    {
        // Only weapons without a prefab get one: a bare object named by the item id, with an
        // MMelee holding one "Attack" profile for melee weapons.
        foreach (var weapon in Resources.LoadAll<ItemWeaponSO>("ItemSO"))
        {
            if (weapon.prefab == null)
            {
                var prefab = new GameObject(weapon.id);
                if (weapon is ItemWeaponMeleeSO)
                {
                    prefab.AddComponent<MMelee>().Profiles.Add(new DamagerProfile { name = "Attack" });
                }
                Resources.Register("Prefabs/Weapons/" + weapon.id, prefab);
                weapon.prefab = prefab;
            }
        }
    }

    public static void Build()
    {
        // The layer must be named before LayerMask.GetMask("Interactable") below, or the agent's
        // mask would not match the interactables' layer.
        LayerMask.SetLayerName(InteractLayer, "Interactable");
        Add<AudioManager>("AudioManager");
        var objectives = Add<ObjectiveManager>("ObjectiveManager");
        // Templates are sorted by name so their order is the same on every run.
        Set(objectives, "availableTemplates", Resources.LoadAll<ObjectiveTemplate>("ObjectiveTemplates").OrderBy(t => t.name).ToList());

        // The player: animal controller, inputs, interaction ray, avatar and camera target.
        var player = Obj("Player");
        player.tag = "Player";
        var body = player.AddComponent<CapsuleCollider>();
        // With center 1 and height 2, the capsule spans from the feet up to 2 units.
        body.center = new Vector3(0, 1, 0);
        body.height = 2;
        body.radius = 0.4f;
        var animal = player.AddComponent<MAnimal>();
        var input = player.AddComponent<GameInputs>();
        var agent = player.AddComponent<PlayerCrossroadsAgent>();
        Set(agent, "maxInteractDistance", 1.2f);
        Set(agent, "interactPosition", 0.5f);
        Set(agent, "interactLayerMask", (LayerMask)LayerMask.GetMask("Interactable"));
        var skin = AvatarBuilder.Build(player.transform);
        var apply = skin.gameObject.AddComponent<AutoApplySkinFromCharacter>();
        skin.gameObject.AddComponent<MWeaponManager>();
        var ik = skin.gameObject.AddComponent<IKManager>();
        ik.sets.Add(new IKSet { name = "Torch hand" });
        Set(apply, "weaponSO", ItemDatabase.GetItemById("sword_01"));
        Set(apply, "torch", Obj("Torch", skin.transform));
        Set(apply, "iKManager", ik);
        var camTarget = Add<ThirdPersonFollowTarget>("CameraTarget", player.transform);
        // The camera sits 1.5 units up on the target and 4 units behind it, so it orbits at radius
        // 4.
        camTarget.transform.localPosition = new Vector3(0, 1.5f, 0);
        var camera = Add<Camera>("Main Camera", camTarget.transform);
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0, 0, -4);

        // UI: HUD, alerts, pause menu, shop, forge and inventory.
        var canvas = Canvas("Canvas").transform;
        var hud = Obj("HUD", canvas).transform;
        Text("Gold", hud).gameObject.AddComponent<AutoUpdateCurrencyUI>();
        ExpBar<AutoUpdateExpUI>("Exp", hud);
        Stats("Stats", hud);
        var objectiveList = Add<PlayerObjectivesUI>("Objectives", hud);
        Set(objectiveList, "objectiveList", Obj("List", objectiveList.transform));
        // Inactive row used as the template for objective entries.
        var objectiveRow = Obj("Objective", objectiveList.transform, false);
        Text("Text", objectiveRow.transform);
        Image("SPR_Item_Active", objectiveRow.transform, false);
        Set(objectiveList, "objectiveTemplate", objectiveRow);

        // Alerts start hidden.
        var loot = Add<AlertLootUI>("LootAlert", canvas, false);
        Set(loot, "lootGoldText", Text("Gold", loot.transform));
        Set(loot, "lootExpText", Text("Exp", loot.transform));
        Set(loot, "killedBossZone", Text("KilledBoss", loot.transform, "Boss killed !").gameObject);
        var objectiveAlert = Add<AlertObjectiveUI>("ObjectiveAlert", canvas, false);
        objectiveAlert.completedObjectiveText = Text("Text", objectiveAlert.transform);
        objectiveAlert.rewardGold = Text("Gold", objectiveAlert.transform);
        objectiveAlert.rewardExp = Text("Exp", objectiveAlert.transform);
        var levelUp = Add<PlayerLevelUpUI>("LevelUpAlert", canvas, false);
        Set(levelUp, "LevelText", Text("Level", levelUp.transform));
        var bought = Add<ItemBoughtUI>("ItemBought", canvas, false);
        Set(bought, "itemSprite", Image("Image", bought.transform));
        Set(bought, "itemname", Text("Name", bought.transform));

        var pause = Add<CrossroadsPauseUI>("PauseMenu", canvas, false);
        foreach (var name in new[] { "Save", "MainMenu", "Settings", "Exit" })
        {
            // Fields are named from the button name plus "Button", for example "SaveButton".
            Set(pause, name + "Button", Button(name, pause.transform));
        }

        var shop = Panel<ShopUI>("Shop", canvas);
        var storeList = Add<StoreObjectsListUI>("List", shop.transform);
        Set(storeList, "storeUI", shop.gameObject);
        Set(storeList, "itemBoughtUI", bought.gameObject);
        Set(storeList, "storeObjectList", storeList.gameObject);
        Set(storeList, "storeObjectTemplate", ItemRow<StoreItemUI>("Item", storeList.transform, true).gameObject);
        // Shop items are ordered by value, then by name.
        Set(storeList, "storeObjects", Resources.LoadAll<ItemSO>("ItemSO").OrderBy(i => i.value).ThenBy(i => i.name).ToArray());

        var forge = Panel<ShopUI>("Forge", canvas);
        var forgeUi = forge.gameObject.AddComponent<ForgeUI>();
        foreach (var (side, prefix) in new[] { ("Before", ""), ("After", "after") })
        {
            var column = Obj(side, forge.transform).transform;
            // The "Before" column fills the plain fields, and "After" fills those prefixed
            // "after", for example "afterImage".
            Set(forgeUi, prefix == "" ? "image" : "afterImage", Image("Image", column));
            Set(forgeUi, prefix == "" ? "name" : "afterName", Text("Name", column));
            Set(forgeUi, prefix == "" ? "meleeDamagesValue" : "afterMeleeDamagesValue", Text("Damage", column));
        }
        Set(forgeUi, "forgePrice", Text("Price", forge.transform));
        Set(forgeUi, "forgeButton", Button("Forge", forge.transform));

        var inventory = Add<InventoryUi>("Inventory", canvas, false);
        Set(inventory, "exitButton", Button("Close", inventory.transform));
        Set(inventory, "playerNameTextZone", Text("Name", inventory.transform));
        Set(inventory, "detailsTextZone", Text("Details", inventory.transform));
        ExpBar<HudExpLevelUi>("Level", inventory.transform);
        Stats("Stats", inventory.transform);
        var slots = Obj("Slots", inventory.transform).transform;
        var slotFields = new[]
        {
            ("MainHand", "weaponMainHandSlot"), ("OffHand", "weaponOffHandSlot"), ("Head", "armorHeadSlot"), ("Chest", "armorChestSlot"),
            ("UpperArm", "armorUpperArm"), ("LowerArm", "armorLowerArm"), ("Hands", "armorHands"), ("Hips", "armorHips"),
            ("Knees", "armorKnee"), ("Boots", "armorBoots"), ("Back", "attachBack"), ("Right", "accessoryRight"), ("Left", "accessoryLeft"),
        };
        foreach (var (name, field) in slotFields)
        {
            // Equipment slot rows never compare; only the list templates do.
            Set(inventory, field, ItemRow<InventoryItemUI>(name, slots, false));
        }
        var stored = Add<InventoryObjectsListUI>("Stored", inventory.transform);
        Set(inventory, "listUi", stored);
        Set(stored, "inventoryUI", inventory.gameObject);
        Set(stored, "inventoryObjectList", stored.gameObject);
        Set(stored, "inventoryObjectTemplate", ItemRow<InventoryItemUI>("Item", stored.transform, true).gameObject);

        // The hub: trader and blacksmith ahead, the chest to the right, the magic gate behind.
        Interactable<TraderUIToggler>("Trader", new Vector3(0, 1, 6), new Vector3(1, 2, 1), shop.gameObject);
        Interactable<TraderUIToggler>("Blacksmith", new Vector3(-4, 1, 6), new Vector3(1, 2, 1), forge.gameObject);
        Interactable<InventoryOnInteract>("Chest", new Vector3(4, 0.5f, 6), Vector3.one, null);
        var gate = Add<MagicGate>("MagicGate");
        gate.transform.position = new Vector3(0, 1, -8);
        var gateZone = gate.gameObject.AddComponent<BoxCollider>();
        gateZone.size = new Vector3(3, 2, 1);
        gateZone.isTrigger = true;
        // The gate loads Dungeon after a 3-second delay.
        Set(gate, "sceneToLoad", Loader.Scene.Dungeon);
        Set(gate, "delay", 3f);

        var crossRoads = Add<CrossRoads>("CrossRoads");
        Set(crossRoads, "gamePauseUI", pause.gameObject);
        Set(crossRoads, "levelUpUI", levelUp.gameObject);
        Set(crossRoads, "lootAlertUI", loot.gameObject);
        Set(crossRoads, "inventoryUI", inventory.gameObject);
        Set(crossRoads, "itemBoughtUI", bought.gameObject);
        Set(crossRoads, "objectiveAlertUI", objectiveAlert.gameObject);
        Set(crossRoads, "_input", input);
        Set(crossRoads, "playerControler", animal);
        Set(crossRoads, "camRotator", camTarget);
        Set(crossRoads, "initialState", CrossroadsStateId.Normal);

        // The input actions, as the player's input wiring calls them.
        Host.Actions["Interact"] = () => input.InteractInput(true);
        Host.Actions["Pause"] = () => CrossRoads.Instance.PausePressed();
        Host.Actions["Inventory"] = () => CrossRoads.Instance.InventoryPressed();
    }

    /// <summary>A hidden panel with a Close button wired as the scene's serialized exitButton.</summary>
    static T Panel<T>(string name, Transform parent) where T : MonoBehaviour
    {
        // The panel starts hidden.
        var panel = Add<T>(name, parent, false);
        Set(panel, "exitButton", Button("Close", panel.transform));
        return panel;
    }

    static void ExpBar<T>(string name, Transform parent) where T : MonoBehaviour
    {
        var bar = Add<T>(name, parent);
        Set(bar, "LevelText", Text("Level", bar.transform));
        Set(bar, "ExpSlider", Slider("Bar", bar.transform));
    }

    static void Stats(string name, Transform parent)
    {
        var stats = Add<PlayerStatsUI>(name, parent);
        Set(stats, "attackValue", Text("Attack", stats.transform));
        Set(stats, "defenseValue", Text("Defense", stats.transform));
    }

    /// <summary>An item row: button, image, name, price, hover details and the comparison panel with their stat zones.</summary>
    static T ItemRow<T>(string name, Transform parent, bool compare) where T : ItemUI
    {
        var row = Obj(name, parent);
        row.AddComponent<Image>();
        row.AddComponent<Button>();
        var ui = row.AddComponent<T>();
        Set(ui, "images", new[] { Image("Image", row.transform) });
        Set(ui, "name", Text("Name", row.transform));
        Set(ui, "price", Text("Price", row.transform));
        Set(ui, "doesCompare", compare);
        foreach (var (panelName, prefix) in new[] { ("Details", ""), ("Compare", "compare") })
        {
            var panel = Obj(panelName, row, false).transform;
            Set(ui, prefix == "" ? "details" : "compare", panel.gameObject);
            if (prefix != "")
            {
                Set(ui, "compareImage", Image("Image", panel));
                Set(ui, "compareName", Text("Name", panel));
            }
            foreach (var (zone, stat) in new[] { ("Melee", "meleeDamages"), ("Magic", "magicDamages"), ("Defense", "defense") })
            {
                var zoneObject = Obj(zone, panel);
                // Field names are derived from the prefix: "meleeDamages" plain,
                // "compareMeleeDamages" with the prefix, each then suffixed "Zone" and "Value".
                var field = prefix == "" ? stat : prefix + char.ToUpper(stat[0]) + stat.Substring(1);
                Set(ui, field + "Zone", zoneObject);
                Set(ui, field + "Value", Text("Value", zoneObject.transform));
            }
        }
        return ui;
    }

    static void Interactable<T>(string name, Vector3 position, Vector3 size, GameObject ui) where T : MonoBehaviour
    {
        var target = Add<T>(name);
        // The InteractLayer is what PlayerCrossroadsAgent's ray mask looks for, and the box
        // collider is what the ray hits.
        target.gameObject.layer = InteractLayer;
        target.transform.position = position;
        target.gameObject.AddComponent<BoxCollider>().size = size;
        // traderUI is set only when a panel is given, so the chest gets none.
        if (ui != null)
        {
            Set(target, "traderUI", ui);
        }
    }
}
