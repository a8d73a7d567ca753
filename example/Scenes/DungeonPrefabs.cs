// Host example: the dungeon's module prefabs (placeholders), the contact types and the shared IntVar assets, plus the
// small host parts that stand for the prefabs' Inspector wiring (interaction zones, deaths, gold pickup, lock success).
using System.Collections.Generic;
using System.Reflection;
using MalbersAnimations;
using MalbersAnimations.Scriptables;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Builds the dungeon's module templates in code, once, along with the scriptable assets they
/// share: two contact types, run gold and exp counters, and a base and scaled exp pair for each
/// enemy type. Register must run before anything reads the static fields. It parents every module
/// under one hidden holder that survives scene loads. Module makes a root with its four side
/// contacts, and the helpers below it hang enemies, zones, torches and gold off that root. The
/// small components after the class stand in at runtime for Inspector events: interacting, dying,
/// picking up gold and opening the locked chest.
/// </summary>
public static class DungeonPrefabs
{
    /// <summary>
    /// Width of one grid cell in world units; wall placement, the scene's fog area and the cell
    /// names all scale from it.
    /// </summary>
    public const float CellSize = 10f;
    /// <summary>
    /// Layer given to every wall collider; the scene's camera orbit uses 1 &lt;&lt; 8 = 256 as its
    /// collision mask.
    /// </summary>
    public const int WallLayer = 8;

    public static ContactSO Passage, Wall;
    public static MapModule Border, Start, Boss;
    /// <summary>The pool Map draws from (the start module included; Map skips it).</summary>
    public static MapModule[] Modules;
    public static IntVar RunGold, RunExp;
    /// <summary>Base and scaled exp per enemy type, as EnemyExpUpdater's headers list them.</summary>
    public static readonly Dictionary<string, (IntVar baseExp, IntVar exp)> EnemyExp = new Dictionary<string, (IntVar, IntVar)>();
    /// <summary>
    /// Root of all module templates; it is non-null once Register has run, and that is what the
    /// guard below tests.
    /// </summary>
    static GameObject holder;

    public static void Register()
    {
        // Register returns at once after its first run, so the assets and templates are built once
        // and the static fields keep their first objects.
        if (holder != null)
        {
            return;
        }
        // Prefabs live under an inactive holder kept across loads: never awake themselves, their clones are active.
        holder = SceneKit.Obj("DungeonPrefabs", (Transform)null, false);
        Object.DontDestroyOnLoad(holder);

        Passage = ScriptableObject.CreateInstance<ContactSO>();
        Wall = ScriptableObject.CreateInstance<ContactSO>();
        Passage.name = "Passage";
        Wall.name = "Wall";
        // Each contact type's suitable list holds only itself, so Passage lists Passage and Wall
        // lists Wall.
        Passage.suitableContactTypes = new List<ContactSO> { Passage };
        Wall.suitableContactTypes = new List<ContactSO> { Wall };

        RunGold = Var("RunGold", 0);
        RunExp = Var("RunExp", 0);
        // Emptied before filling so the table holds exactly the six entries below.
        EnemyExp.Clear();
        var baseValues = new (string, int)[] { ("Skeleton Slave", 15), ("Skeleton King", 30), ("Skeleton Boss", 100), ("Pig Butcher", 25), ("Phantom", 20), ("Daemon", 50) };
        foreach (var (type, value) in baseValues)
        {
            // Both variables start equal, for example Skeleton King gets 30 and 30; Enemy hands
            // deaths the second, scaled one.
            EnemyExp[type] = (Var(type + " Base Exp", value), Var(type + " Exp", value));
        }

        // Border and Rock are built with walkable false, so Module gives them no wall colliders;
        // Border stays out of the pool, while Rock is put in it.
        Border = Module("Border", "WWWW", false);
        var rock = Module("Rock", "WWWW", false);

        // All four sides are passages, and the exit zone sits at the cell centre.
        Start = Module("Start", "PPPP");
        Zone<ExitInteractible>("ExitPoint", Start, Vector3.zero);

        Boss = Module("BossRoom", "PWWW");
        Boss.gameObject.AddComponent<BossRoomIdentifier>();
        // The landing marker sits 3 units toward the room's forward side, just above the floor.
        var landing = SceneKit.Add<PlayerPositionIdentifier>("PlayerPosition", Boss.transform);
        landing.transform.localPosition = new Vector3(0, 0.2f, 3);
        // The boss is a regular enemy with 500 health plus BossAgent, which DungeonDeath.Die tells
        // of the death.
        Enemy("Boss", Boss, "Skeleton Boss", new Vector3(0, 0, -2), 500).gameObject.AddComponent<BossAgent>();

        var corridor = Module("Corridor", "PWPW");
        Torch(corridor, new Vector3(4, 2, 0));
        var decor = SceneKit.Add<ChildRandomizer>("Decor", corridor.transform);
        // The three decor objects are plain children of the ChildRandomizer.
        foreach (var piece in new[] { "Barrel", "Crate", "Bones" })
        {
            SceneKit.Obj(piece, decor.transform);
        }

        var corner = Module("Corner", "PPWW");
        Torch(corner, new Vector3(-4, 2, -4));

        var crossing = Module("Crossing", "PPPP");
        var props = SceneKit.Add<EnableWhenNearPlayer>("Props", crossing.transform);
        // The statues hang under the props object, with a range of 25 units for showing them.
        SceneKit.Set(props, "managedObject", SceneKit.Obj("Statues", props.transform));
        SceneKit.Set(props, "maxEnabledDistance", 25f);
        var crate = SceneKit.Add<Rigidbody>("Crate", crossing.transform);
        crate.transform.localPosition = new Vector3(3, 0.5f, 3);
        crate.gameObject.AddComponent<BoxCollider>();
        // A 3 by 3 trigger box carries the rotating platform, and the MovingPlatform tag is set on
        // that same object.
        Trigger<PermaRotateY>("Platform", crossing, Vector3.zero, 3f).gameObject.tag = "MovingPlatform";

        var junction = Module("Junction", "PPPW");
        Torch(junction, new Vector3(-4, 2, 0));

        var skeletons = Module("Skeletons", "PWWW");
        Enemy("SkeletonSlave1", skeletons, "Skeleton Slave", new Vector3(-2, 0, -2), 100);
        Enemy("SkeletonSlave2", skeletons, "Skeleton Slave", new Vector3(2, 0, -2), 100);
        var king = Enemy("SkeletonKing", skeletons, "Skeleton King", new Vector3(0, 0, -3), 200);
        // The king alone carries a minimum player level, set to 3.
        SceneKit.Set(king.gameObject.AddComponent<MinimumPlayerLevel>(), "minimumPlayerLevel", 3);

        var phantoms = Module("Phantoms", "PWPW");
        Enemy("Phantom1", phantoms, "Phantom", new Vector3(-2, 0, 0), 80);
        Enemy("Phantom2", phantoms, "Phantom", new Vector3(2, 0, 0), 80);

        var treasure = Module("Treasure", "PWWW");
        var chest = SceneKit.Add<Chest>("Chest", treasure.transform);
        // Two zones share the chest's position: the locked one sends Interact to the minigame
        // lock, and the unlocked one calls chestOpened a single time and then hides itself.
        var locked = Zone<LockedWithMinigame>("LockedZone", chest, Vector3.zero);
        var unlocked = Trigger<DungeonInteractZone>("UnlockedZone", chest, Vector3.zero, 2f);
        unlocked.target = chest;
        unlocked.method = "chestOpened";
        unlocked.once = true;
        SceneKit.Set(chest, "lockedZone", locked.gameObject);
        SceneKit.Set(chest, "unlockedZone", unlocked.gameObject);
        // The wiring component links the lock's success event to opening the chest; see
        // DungeonLockWiring.
        var wiring = chest.gameObject.AddComponent<DungeonLockWiring>();
        wiring.lockable = locked;
        wiring.chest = chest;
        Gold("Gold", treasure, Vector3.zero, 25);

        var pillars = Module("Pillars", "PWWW");
        var puzzle = SceneKit.Add<PuzzlePillarsOfFire>("Puzzle", pillars.transform);
        var list = new List<PillarOfFire>();
        for (var i = 1; i <= 3; i++)
        {
            // With i from 1 to 3 the pillars land at x = -3, 0 and 3, three units apart.
            var pillar = Zone<PillarOfFire>("Pillar" + i, puzzle, new Vector3(i * 3 - 6, 0, 0));
            SceneKit.Set(pillar, "light", SceneKit.Obj("Light", pillar.transform));
            SceneKit.Set(pillar, "flame", SceneKit.Obj("Flame", pillar.transform));
            list.Add(pillar);
        }
        puzzle.pillars = list.ToArray();
        puzzle.completeAnimations = new[] { SceneKit.Add<Animator>("Door", pillars.transform) };

        var portal = Module("Portal", "PWWW");
        Zone<BossPortal>("BossPortal", portal, Vector3.zero);

        var shrine = Module("Shrine", "PWPW");
        var xp = Trigger<XpZone>("XpZone", shrine, Vector3.zero, 2f);
        // The shrine's zone gets an exp multiplier of 0.25.
        SceneKit.Set(xp, "expValueMultiplier", 0.25f);

        // The pool handed to Map includes Start and leaves out Border and Boss; Rock reaches Map
        // only through this array.
        Modules = new[] { Start, rock, corridor, corner, crossing, junction, skeletons, phantoms, treasure, pillars, portal, shrine };
    }

    /// <summary>
    /// Makes an in-memory IntVar, not an asset file, named for display and set to its starting
    /// Value.
    /// </summary>
    static IntVar Var(string name, int value)
    {
        var variable = ScriptableObject.CreateInstance<IntVar>();
        variable.name = name;
        variable.Value = value;
        return variable;
    }

    /// <summary>A module root with its four contacts (forward, right, back, left; P passage, W wall) and a wall collider on each wall side of a walkable module.</summary>
    static MapModule Module(string name, string sides, bool walkable = true)
    {
        // Created under the inactive holder, so the template itself stays inactive.
        var module = SceneKit.Add<MapModule>(name, holder.transform);
        SceneKit.Set(module, "isWalkable", walkable);
        var contacts = new ContactSO[4];
        var offsets = new[] { Vector3.forward, Vector3.right, Vector3.back, Vector3.left };
        for (var side = 0; side < 4; side++)
        {
            // Any character other than 'P' counts as a wall, and sides must have at least four
            // characters.
            contacts[side] = sides[side] == 'P' ? Passage : Wall;
            if (walkable && contacts[side] == Wall)
            {
                var wall = SceneKit.Add<BoxCollider>("Wall", module.transform);
                wall.gameObject.layer = WallLayer;
                // Walls sit half a cell minus half their thickness out from the centre, 1.5 up:
                // the forward side with CellSize 10 lands at (0, 1.5, 4.5).
                wall.transform.localPosition = offsets[side] * (CellSize / 2 - 0.5f) + Vector3.up * 1.5f;
                // Forward and back walls (even sides) run along x, 10 by 3 by 1; right and left
                // walls run along z, 1 by 3 by 10.
                wall.size = side % 2 == 0 ? new Vector3(CellSize, 3, 1) : new Vector3(1, 3, CellSize);
            }
        }
        module.forwardContact = contacts[0];
        module.rightContact = contacts[1];
        module.backContact = contacts[2];
        module.leftContact = contacts[3];
        return module;
    }

    /// <summary>An object with a trigger box, placed in its parent.</summary>
    static T Trigger<T>(string name, Component parent, Vector3 position, float size) where T : Component
    {
        var part = SceneKit.Add<T>(name, parent.transform);
        part.transform.localPosition = position;
        var box = part.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // Centre one unit up with height 2, so the box covers local y 0 to 2 from the floor.
        box.center = Vector3.up;
        box.size = new Vector3(size, 2, size);
        return part;
    }

    /// <summary>An interactable: its trigger zone passes the player's Interact to it.</summary>
    static T Zone<T>(string name, Component parent, Vector3 position) where T : MonoBehaviour
    {
        var part = Trigger<T>(name, parent, position, 2f);
        // The zone keeps its default method name, Interact, so Use calls the part's own Interact.
        part.gameObject.AddComponent<DungeonInteractZone>().target = part;
        return part;
    }

    static void Torch(MapModule module, Vector3 position)
    {
        var torch = SceneKit.Add<TorchDistancceShutoff>("Torch", module.transform);
        torch.transform.localPosition = position;
        // The torch's light is a child object, and the torch has a distance of 25 for showing it.
        SceneKit.Set(torch, "lightEmiter", SceneKit.Obj("Light", torch.transform));
        SceneKit.Set(torch, "maxVisibleDistance", 25f);
    }

    static Enemy Enemy(string name, MapModule module, string type, Vector3 position, float health)
    {
        var go = SceneKit.Obj(name, module.transform);
        go.transform.localPosition = position;
        var collider = go.AddComponent<CapsuleCollider>();
        collider.center = Vector3.up;
        var enemy = go.AddComponent<Enemy>();
        enemy.enemyType = type;
        // A single stat with ID 1, starting full: maximum and current value both equal health.
        var stat = new Stat { ID = 1, maxValue = new FloatReference(health) };
        stat.Value = health;
        go.AddComponent<Stats>().stats = new List<Stat> { stat };
        go.AddComponent<AdjustEnemyStats>();
        var death = go.AddComponent<DungeonDeath>();
        // The reward is the scaled exp variable for this type, not the base one.
        death.expReward = EnemyExp[type].exp;
        death.runExp = RunExp;
        return enemy;
    }

    static void Gold(string name, MapModule module, Vector3 position, int amount)
    {
        // Gold uses a smaller 1.5 trigger, and touching it picks it up through DungeonGoldPickup.
        var gold = Trigger<GoldDispenser>(name, module, position, 1.5f);
        var pickup = gold.gameObject.AddComponent<DungeonGoldPickup>();
        pickup.amount = amount;
        pickup.runGold = RunGold;
    }
}

/// <summary>Host part: the interaction a trigger zone offers (the Inspector's interact event): Use calls the target's method.</summary>
public class DungeonInteractZone : MonoBehaviour
{
    /// <summary>
    /// Only the method's name is stored; it is looked up on the target each time Use runs.
    /// </summary>
    public MonoBehaviour target;
    /// <summary>
    /// Must name a public, parameterless instance method on the target's type.
    /// </summary>
    public string method = "Interact";
    /// <summary>The zone goes once used (an opened chest).</summary>
    public bool once;

    /// <summary>The player's Interact input: the nearest active zone the player stands in, if any.</summary>
    public static bool InteractFrom(GameObject player)
    {
        // The player's collider is compared box against box with each zone's collider.
        var body = player.GetComponent<Collider>();
        DungeonInteractZone best = null;
        // FindObjectsByType skips inactive objects by default, so a spent once zone is not found
        // again.
        foreach (var zone in FindObjectsByType<DungeonInteractZone>(FindObjectsSortMode.None))
        {
            var box = zone.GetComponent<Collider>();
            // A zone qualifies if its enabled collider's bounds overlap the player's bounds. Among
            // those, the one whose pivot is nearest the player's pivot wins: a zone 1 unit away
            // beats one 2 units away.
            if (box != null && box.enabled && box.bounds.Intersects(body.bounds)
                && (best == null || Vector3.Distance(zone.transform.position, player.transform.position) < Vector3.Distance(best.transform.position, player.transform.position)))
            {
                best = zone;
            }
        }
        if (best == null)
        {
            Debug.Log("Interact :: nothing here");
            return false;
        }
        best.Use();
        return true;
    }

    public void Use()
    {
        // Reflection with public instance binding and no arguments; the method name must match the
        // target's type exactly.
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public).Invoke(target, null);
        if (once)
        {
            // Deactivating the whole object removes the zone from later searches.
            gameObject.SetActive(false);
        }
    }
}

/// <summary>Host part: what a death raises in the scene (enemy death event, its exp reward, the boss's death, the scene's listeners).</summary>
public class DungeonDeath : MonoBehaviour
{
    public IntVar expReward;
    public IntVar runExp;
    public bool vanish = true;
    [System.NonSerialized] public UnityEvent onDeath = new UnityEvent();
    /// <summary>
    /// Set on the first call, so any later Die call does nothing.
    /// </summary>
    bool dead;

    public void Die()
    {
        if (dead)
        {
            return;
        }
        dead = true;
        Debug.Log(name + " :: died");
        // Order: the enemy is told, run exp is added, the boss is told, then scene listeners run,
        // and only then may the object vanish.
        if (TryGetComponent(out Enemy enemy))
        {
            enemy.enemyDied();
        }
        // Only expReward is null-checked, so an object with a reward also needs runExp set.
        if (expReward != null)
        {
            runExp.Value += expReward.Value;
        }
        if (TryGetComponent(out BossAgent boss))
        {
            boss.isDead();
        }
        onDeath.Invoke();
        // The scene sets vanish to false on the player, so the player's body stays visible after
        // death.
        if (vanish)
        {
            gameObject.SetActive(false);
        }
    }
}

/// <summary>Host part: gold picked up on touch: the dispenser's event, the run's gold and the gold counter.</summary>
public class DungeonGoldPickup : MonoBehaviour
{
    public int amount;
    public IntVar runGold;

    void OnTriggerEnter(Collider other)
    {
        // Only colliders tagged Player collect the gold.
        if (other.CompareTag("Player"))
        {
            Pick();
        }
    }

    public void Pick()
    {
        // The dispenser's event fires first, then the run total grows by the amount.
        GetComponent<GoldDispenser>().goldDispensed(amount);
        runGold.Value += amount;
        // The counter is optional; without a PlayerGoldUI in the scene only the run total changes.
        var counter = FindFirstObjectByType<PlayerGoldUI>();
        if (counter != null)
        {
            counter.UpdateCounter(runGold.Value);
        }
        // Deactivating ends further trigger calls, so each pickup pays out once.
        gameObject.SetActive(false);
    }
}

/// <summary>Host part: the locked chest's success event (set in the Inspector): the chest opens and its lock goes.</summary>
public class DungeonLockWiring : MonoBehaviour
{
    public LockedWithMinigame lockable;
    public Chest chest;

    /// <summary>
    /// Awake runs on active clones, not on templates under the inactive holder. Instantiate remaps
    /// references inside the copied hierarchy, so each clone's wiring points at its own lock and
    /// chest.
    /// </summary>
    void Awake()
    {
        var onSuccess = new UnityEvent();
        onSuccess.AddListener(chest.chestOpened);
        // Listeners run in the order added: the chest opens first, then the lock's zone object is
        // hidden.
        onSuccess.AddListener(() => lockable.gameObject.SetActive(false));
        SceneKit.Set(lockable, "onSuccess", onSuccess);
    }
}
