/*
 * Drives the Dungeon scene through the Host's text commands (load, click, press, move, send, wait,
 * mouse, key) and then checks scene objects, UI text and the static game status. Play gets a fresh
 * host from TestKit.NewHost and runs an optional setup, such as adding objectives or raising the
 * level. It then seeds Unity's Random and loads the scene, so generation sees both the seed and
 * the setup. PathOf turns any component into the slash path that commands and Host.Resolve take,
 * and GoTo walks the player onto it. Each test starts from Play or NewHost, because the state
 * machine singleton, GameStatus and the run counters are shared static state.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using MalbersAnimations;
using MalbersAnimations.Controller;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Jobs 18-27 and 30: the Dungeon scene as the host builds it, generated on a fixed seed.</summary>
public class DungeonTests
{
    /// <summary>
    /// Default seed: Random.InitState with a fixed value repeats Unity's random sequence, so the
    /// same layout and enemy placement come back on every run.
    /// </summary>
    const int Seed = 1;

    /// <summary>The Dungeon on a fixed seed, started from its prepare screen.</summary>
    static Host Play(int seed = Seed, bool start = true, System.Action setup = null)
    {
        var host = TestKit.NewHost();
        // Setup runs after NewHost has reset GameStatus but before the seed is set, so any random
        // draws it makes cannot shift the generation sequence.
        setup?.Invoke();
        Random.InitState(seed);
        host.Run("load Dungeon", "wait 0.1");
        if (start)
        {
            // Leaves the Prepare state; Job19 shows this gives Playing with a time scale of 1.
            host.Run("click Canvas/PrepareScreen/Start");
        }
        return host;
    }

    /// <summary>
    /// FindObjectsSortMode.None returns objects in no set order, so callers that take First() get
    /// any one instance.
    /// </summary>
    static T[] All<T>() where T : Object => Object.FindObjectsByType<T>(FindObjectsSortMode.None);

    static GameObject Player => GameObject.FindGameObjectWithTag("Player");

    /// <summary>
    /// Prepends each parent's name up to the root, e.g. "Text" under "Gold" under "Hud" under
    /// "Canvas" gives "Canvas/Hud/Gold/Text".
    /// </summary>
    static string PathOf(Component c)
    {
        var path = c.name;
        for (var t = c.transform.parent; t != null; t = t.parent)
        {
            path = t.name + "/" + path;
        }
        return path;
    }

    /// <summary>Walks the player onto the object (the move a person types), optionally pressing Interact there.</summary>
    static void GoTo(Host host, Component c, bool interact = false)
    {
        var p = c.transform.position;
        // Arguments are path, x, height 0.2, z; InvariantCulture writes 12.5 as "12.5" and not
        // "12,5" under a comma locale. The height 0.2 matches the spawn height checked in Job18.
        host.Run(string.Format(CultureInfo.InvariantCulture, "move {0} {1} 0.2 {2}", PathOf(Player.transform), p.x, p.z));
        if (interact)
        {
            host.Run("press Interact");
        }
    }

    static GameStateId State => GameAgent.Instance.stateMachine.currentState;

    /// <summary>
    /// Sets min and max to the same value so the objective needs exactly `quantity`. It then
    /// initializes the objective from the template and adds it to the player character; tests call
    /// it from Play's setup so it exists before the dungeon loads.
    /// </summary>
    static Objective Objective(ObjectiveTemplate.ObjectiveTarget target, Objective objective, int quantity)
    {
        var template = ScriptableObject.CreateInstance<ObjectiveTemplate>();
        template.ObjectiveName = target.ToString();
        template.TargetType = target;
        template.minQuantity = template.maxQuantity = quantity;
        objective.InitializeFromTemplate(template);
        GameStatus.playerCharacter.AddObjective(objective);
        return objective;
    }

    [Fact]
    public void Job18_GenerationFillsMatchingCellsReachableFromTheStart()
    {
        foreach (var seed in new[] { Seed, 11, 342 })
        {
            // Play with start false leaves the scene on its prepare screen; generation has already
            // run by then.
            Play(seed, false);
            var map = Map.Instance;
            var cells = map.mapCellsMatrix;
            // Single fails on zero or on several starting zones, so this also checks that there is
            // exactly one start.
            var start = cells.Cast<MapCell>().Single(c => c.IsStartingZone);
            Assert.Same(DungeonPrefabs.Start, start.States.Single().Prefab);
            Assert.Single(cells.Cast<MapCell>(), c => c.States.Count == 1 && c.States[0].Prefab == DungeonPrefabs.Boss);
            // Every collapsed cell must be instantiated exactly once as a child of the map.
            Assert.Equal(cells.Cast<MapCell>().Count(c => c.States.Count == 1), map.transform.childCount);
            // Breadth-first walk from the start that crosses only Passage contacts into walkable
            // cells. Every visited cell must be collapsed and match each collapsed neighbour in
            // that step's direction.
            var reached = new HashSet<MapCell> { start };
            var queue = new Queue<MapCell>(reached);
            while (queue.Count > 0)
            {
                var cell = queue.Dequeue();
                Assert.Single(cell.States);
                foreach (var pos in cell.AdjacentCellsPositions)
                {
                    var next = cells[pos.x, pos.y];
                    if (next.States.Count == 0)
                    {
                        continue;
                    }
                    // The grid step keys Contacts, e.g. from cell (2,3) to (3,3) the direction is
                    // (1,0).
                    var direction = (Vector2)(pos - cell.PositionInMap);
                    Assert.True(cell.States[0].IsMatchingModules(next.States[0], direction));
                    // HashSet.Add returns false for a cell already reached, so each cell is queued
                    // at most once.
                    if (next.States[0].Prefab.IsWalkable && cell.States[0].Contacts[direction] == DungeonPrefabs.Passage && reached.Add(next))
                    {
                        queue.Enqueue(next);
                    }
                }
            }
            // No walkable room may be cut off: every walkable collapsed cell must have been
            // reached from the start.
            Assert.All(cells.Cast<MapCell>().Where(c => c.States.Count == 1 && c.States[0].Prefab.IsWalkable), c => Assert.Contains(c, reached));
            // Cells are expected 10 units apart, e.g. a start at (2,4) puts the player at (20,
            // 0.2, 40).
            Assert.Equal(new Vector3(start.PositionInMap.x * 10, 0.2f, start.PositionInMap.y * 10), Player.transform.position);
            Assert.Equal(new Vector3(30, 100, 30), TestKit.Find<Camera>("MinimapCamera").transform.position);
            Assert.Equal(0.7f, TestKit.Find<PlayerMinimapUI>("Canvas/Hud/Minimap").minimapScale, 3);
            // The start room is named after its grid position, e.g. "Start(2,4)", and must contain
            // an ExitPoint.
            Assert.NotNull(Host.Resolve("Map/Start(" + start.PositionInMap.x + "," + start.PositionInMap.y + ")/ExitPoint"));
        }
    }

    [Fact]
    public void Job19_StatesShowTheirScreensAndSetTimeAndCursor()
    {
        var host = Play(start: false);
        Assert.Equal(GameStateId.Prepare, State);
        Assert.Equal(0, Time.timeScale);
        host.Run("click Canvas/PrepareScreen/Start");
        // Checks state, time scale and cursor lock in one tuple comparison.
        Assert.Equal((GameStateId.Playing, 1f, CursorLockMode.Locked), (State, Time.timeScale, Cursor.lockState));
        Assert.False(Host.Resolve("Canvas/PrepareScreen").activeSelf);
        // Map pressed while paused leaves the game in Pause, matching the Pause row of the theory
        // below.
        host.Run("press Pause", "press Map");
        Assert.Equal((GameStateId.Pause, 0f, CursorLockMode.Confined), (State, Time.timeScale, Cursor.lockState));
        host.Run("click Canvas/PauseScreen/Settings");
        Assert.Equal(GameStateId.Settings, State);
        Assert.True(SceneManager.GetSceneByName("Settings").isLoaded);
        // Pause pressed from Settings returns to the pause screen, which unloads the additive
        // Settings scene on the way back to Playing.
        host.Run("press Pause", "click Canvas/PauseScreen/Continue");
        Assert.False(SceneManager.GetSceneByName("Settings").isLoaded);
        Assert.Equal(GameStateId.Playing, State);
        host.Run("press Map");
        Assert.True(Host.Resolve("Canvas/MapScreen").activeSelf);
        host.Run("wait 0.1", "click Canvas/MapScreen/Back");
        Assert.Equal(GameStateId.Playing, State);
        // The player still stands at the start position, where Interact leads to the Exit state.
        host.Run("press Interact", "wait 0.1");
        Assert.Equal(GameStateId.Exit, State);
        host.Run("click Canvas/ExitScreen/Continue");
        Assert.Equal(GameStateId.Playing, State);
        // Picks up gold first so that RunGold is above zero at death, and the Home check below
        // shows the run gold reset to 0.
        GoTo(host, All<DungeonGoldPickup>().First());
        host.Run("send Player Die", "wait 0.1");
        Assert.Equal(GameStateId.Died, State);
        Assert.True(Host.Resolve("Canvas/DiedScreen").activeSelf && DungeonPrefabs.RunGold.Value > 0);
        // The wait covers the switch to the Crossroads scene.
        host.Run("click Canvas/DiedScreen/Home", "wait 1.5");
        Assert.Equal(("Crossroads", 0), (SceneManager.GetActiveScene().name, DungeonPrefabs.RunGold.Value));
    }

    [Theory]
    [InlineData(GameStateId.Playing, GameStateId.Pause, GameStateId.Map)]
    [InlineData(GameStateId.Settings, GameStateId.Pause, GameStateId.Settings)]
    [InlineData(GameStateId.Pause, GameStateId.Playing, GameStateId.Pause)]
    [InlineData(GameStateId.Map, GameStateId.Playing, GameStateId.Playing)]
    [InlineData(GameStateId.Exit, GameStateId.Playing, GameStateId.Exit)]
    [InlineData(GameStateId.Win, GameStateId.Win, GameStateId.Win)]
    public void PauseAndMapPressedFromEachState(GameStateId from, GameStateId afterPause, GameStateId afterMap)
    {
        Play();
        GameAgent.Instance.stateMachine.ChangeState(from);
        GameAgent.Instance.PausePressed();
        Assert.Equal(afterPause, State);
        // The state is forced back to `from` so the Map press does not start from the Pause
        // press's result.
        GameAgent.Instance.stateMachine.ChangeState(from);
        GameAgent.Instance.MapPressed();
        Assert.Equal(afterMap, State);
    }

    [Fact]
    public void Job20_LootGoesToTheCharacterOnHomeAndTheNextRunStartsFromZero()
    {
        var host = Play();
        // The boss is left alive because its death ends the run with Win.
        var enemies = All<Enemy>().Where(e => e.enemyType != "Skeleton Boss").ToList();
        foreach (var enemy in enemies)
        {
            host.Run("send " + PathOf(enemy) + " Die");
        }
        var exp = DungeonPrefabs.RunExp.Value;
        // Run exp is the sum of the per-type EnemyExp table over the enemies killed.
        Assert.Equal(enemies.Sum(e => DungeonPrefabs.EnemyExp[e.enemyType].exp.Value), exp);
        var gold = All<DungeonGoldPickup>().ToList();
        foreach (var pile in gold)
        {
            // Walking onto a pile collects it; no Interact press is needed.
            GoTo(host, pile);
        }
        Assert.Equal(gold.Sum(g => g.amount), DungeonPrefabs.RunGold.Value);
        Assert.Equal(DungeonPrefabs.RunGold.Value.ToString(), TestKit.Find<TMP_Text>("Canvas/Hud/Gold/Text").text);
        host.Run("send " + PathOf(All<BossAgent>().Single()) + " Die");
        Assert.Equal(GameStateId.Win, State);
        Assert.True(GameStatus.hasKilledBoss);
        // Read again after the boss dies so that the expected total includes anything the boss
        // kill added.
        exp = DungeonPrefabs.RunExp.Value;
        host.Run("click Canvas/WinScreen/Home", "wait 1.5");
        var character = GameStatus.playerCharacter;
        // A fresh Character given the same exp gives the expected level and leftover exp through
        // Character's own level-up rule.
        var expected = new Character();
        expected.gainExp(exp);
        // Guards that the run earned enough for at least one level-up, so the check covers that
        // path.
        Assert.True(expected.Level > 0);
        Assert.Equal((gold.Sum(g => g.amount), expected.Level, expected.Exp), (character.Gold, character.Level, character.Exp));
        Assert.Equal((0, 0), (DungeonPrefabs.RunExp.Value, DungeonPrefabs.RunGold.Value));
        Assert.Equal("Crossroads", SceneManager.GetActiveScene().name);
        // The Hud gold text shows "0" after a reload, so nothing carries over from the last run.
        host.Run("load Dungeon");
        Assert.Equal("0", TestKit.Find<TMP_Text>("Canvas/Hud/Gold/Text").text);
    }

    [Fact]
    public void Job21_EnemiesScaledAndCountedByType()
    {
        // The level is set in setup, before the load, so enemies are scaled as they spawn.
        var host = Play(setup: () => GameStatus.playerCharacter.Level = 2);
        var multiplier = GameStatus.playerCharacter.actualLevelBaseMobHealthMultiplier;
        var slaves = All<Enemy>().Where(e => e.enemyType == "Skeleton Slave").ToList();
        // Stat id 1 must be 100 times the health multiplier, e.g. a multiplier of 1.5 gives 150.
        Assert.All(slaves, e => Assert.Equal(100 * multiplier, e.GetComponent<Stats>().Stat_Get(1).Value, 3));
        // Exp per Skeleton Slave is 15 times the exp multiplier, cut to an int, e.g. 15 × 1.3 =
        // 19.5 gives 19.
        Assert.Equal((int)(15 * GameStatus.playerCharacter.actualLevelBaseMobExpMultiplier), DungeonPrefabs.EnemyExp["Skeleton Slave"].exp.Value);
        // Finds the Skeleton Slave entry whose grandparent is named "List". SingleOrDefault
        // returns null once that entry is gone and fails if there are two.
        string Row() => All<TMP_Text>().Where(t => t.transform.parent.parent?.name == "List" && t.text.StartsWith("Skeleton Slave")).Select(t => t.text).SingleOrDefault();
        Assert.Equal($"Skeleton Slave (0/{slaves.Count})", Row());
        host.Run("send " + PathOf(slaves[0]) + " Die");
        Assert.Equal($"Skeleton Slave (1/{slaves.Count})", Row());
        foreach (var slave in slaves.Skip(1))
        {
            host.Run("send " + PathOf(slave) + " Die");
        }
        // Once every slave is dead, its entry is removed from the list.
        Assert.Null(Row());
        Assert.StartsWith("Phantom (0/", All<TMP_Text>().Single(t => t.text.StartsWith("Phantom")).text);
    }

    [Fact]
    public void Job22_DungeonEventsAdvanceTheMatchingObjectives()
    {
        Objective kills = null, gold = null, chests = null;
        var host = Play(setup: () =>
        {
            // The objectives are created in setup so they are on the character before the scene's
            // events start firing.
            kills = Objective(ObjectiveTemplate.ObjectiveTarget.KillSkeletons, new KillObjective(), 2);
            gold = Objective(ObjectiveTemplate.ObjectiveTarget.CollectGold, new CollectObjective(), 10);
            chests = Objective(ObjectiveTemplate.ObjectiveTarget.CollectChests, new CollectObjective(), 3);
        });
        foreach (var enemy in All<Enemy>().Where(e => e.enemyType == "Skeleton Slave").Take(2))
        {
            host.Run("send " + PathOf(enemy) + " Die");
        }
        GoTo(host, All<DungeonGoldPickup>().First());
        // Picks a chest whose UnlockedZone is active, so Interact opens it without starting the
        // lockpicking minigame.
        GoTo(host, All<Chest>().First(c => Host.Resolve(PathOf(c) + "/UnlockedZone").activeInHierarchy).transform, true);
        Assert.Equal((2, 10, 1), (kills.CurrentQuantity, gold.CurrentQuantity, chests.CurrentQuantity));
        host.Run("press Map", "wait 0.1");
        // Keeps only the text rows under Objectives/List on the map screen.
        var rows = All<TMP_Text>().Where(t => t.transform.parent.parent?.name == "List" && t.transform.parent.parent.parent.name == "Objectives").ToList();
        // SPR_Item_Active is shown for the finished kill objective (2/2) and hidden for the
        // unfinished chest one (1/3).
        Assert.Contains(rows, r => r.text == "Kill Skeleton Slave (2/2)" && r.transform.parent.Find("SPR_Item_Active").gameObject.activeSelf);
        Assert.Contains(rows, r => r.text == "Collect Chests (1/3)" && !r.transform.parent.Find("SPR_Item_Active").gameObject.activeSelf);
    }

    [Fact]
    public void Job23_PickingALockRunsTheMinigameOnTopAndOpensTheChest()
    {
        Objective locks = null;
        var host = Play(setup: () => locks = Objective(ObjectiveTemplate.ObjectiveTarget.PickLocks, new LockpickObjective(), 2));
        var chest = All<Chest>().First();
        // Forces the chest into its locked form through its private zone fields, so the minigame
        // runs whatever lock state generation chose.
        var lockedZone = (GameObject)SceneKit.Get(chest, "lockedZone");
        lockedZone.SetActive(true);
        ((GameObject)SceneKit.Get(chest, "unlockedZone")).SetActive(false);
        var opened = 0;
        System.Action count = () => opened++;
        // Counts openings through the static event. The handler is removed before the asserts, so
        // a failed assert leaves no extra handler behind.
        Chest.OnChestOpened += count;
        GoTo(host, chest, true);
        host.Run("wait 0.1");
        Assert.True(SceneManager.GetSceneByName("LockpickingMinigame").isLoaded);
        Assert.True(Player.GetComponent<MAnimal>().LockInput);
        float Target() => (float)SceneKit.Get(All<LockpickingMinigame>().Single(), "targetInclination");
        // Puts the tilt 20 away from the target toward the other side, e.g. a target of 30 gives
        // 10 and a target of -15 gives 5.
        var wrong = Target() > 0 ? Target() - 20 : Target() + 20;
        // The mouse is moved by the negated tilt, the sign the test expects for reaching that
        // inclination. A one-second hold at the wrong tilt, followed by Interact, must leave the
        // chest closed and the minigame loaded.
        host.Run(string.Format(CultureInfo.InvariantCulture, "mouse \"Mouse Y\" {0}", -wrong), "key Space 1", "wait 0.6", "press Interact", "wait 0.1");
        Assert.True(opened == 0 && SceneManager.GetSceneByName("LockpickingMinigame").isLoaded);
        // A 1.2-second hold at the right tilt ends the minigame, unlocks input, opens the chest
        // once and counts one picked lock.
        host.Run(string.Format(CultureInfo.InvariantCulture, "mouse \"Mouse Y\" {0}", -Target()), "key Space 1.2", "wait 0.6");
        Chest.OnChestOpened -= count;
        Assert.False(SceneManager.GetSceneByName("LockpickingMinigame").isLoaded);
        Assert.False(Player.GetComponent<MAnimal>().LockInput);
        Assert.Equal((1, 1), (opened, locks.CurrentQuantity));
        Assert.False(lockedZone.activeSelf);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void MinigameSucceedsAtTheRightTiltAndFailsAfterHalfASecondAtAWrongOne(bool rightTilt)
    {
        // Loads the minigame scene alone, without the dungeon, and listens to its static result
        // event.
        var host = TestKit.NewHost("LockpickingMinigame");
        var results = new List<bool>();
        System.Action<bool> record = results.Add;
        LockpickingMinigame.OnMinigameResult += record;
        var minigame = All<LockpickingMinigame>().Single();
        var target = (float)SceneKit.Get(minigame, "targetInclination");
        var tilt = rightTilt ? target : (target > 0 ? target - 20 : target + 20);
        // A 0.4-second hold must report nothing yet.
        host.Run(string.Format(CultureInfo.InvariantCulture, "mouse \"Mouse Y\" {0}", -tilt), "key Space 0.4", "wait 0.6");
        Assert.Empty(results);
        // A further one-second hold must report exactly one result, equal to whether the tilt was
        // right.
        host.Run("key Space 1", "wait 0.6");
        LockpickingMinigame.OnMinigameResult -= record;
        Assert.Equal(new[] { rightTilt }, results);
    }

    [Fact]
    public void Job24_LightingEveryPillarSolvesThePuzzleOnce()
    {
        Objective solve = null;
        var host = Play(setup: () => solve = Objective(ObjectiveTemplate.ObjectiveTarget.SolvePuzzle, new SolveObjective(), 3));
        var puzzle = All<PuzzlePillarsOfFire>().First();
        // Lights only the pillars that are not already lit, so none is toggled back off.
        foreach (var pillar in puzzle.pillars.Where(p => !p.isEnabled))
        {
            GoTo(host, pillar, true);
        }
        Assert.All(puzzle.pillars, p => Assert.True(p.isEnabled && p.transform.Find("Flame").gameObject.activeSelf));
        Assert.True(puzzle.completeAnimations[0].GetBool("Activate"));
        // Sending Interact straight to a lit pillar turns it off. Lighting it again must not count
        // the puzzle a second time, so the objective stays at 1 of 3.
        host.Run("send " + PathOf(puzzle.pillars[0]) + " Interact");
        Assert.False(puzzle.pillars[0].isEnabled);
        GoTo(host, puzzle.pillars[0], true);
        Assert.Equal(1, solve.CurrentQuantity);
    }

    [Fact]
    public void Job25_BossPortalMovesThePlayerToTheBossRoomAndSnapsTheCamera()
    {
        var host = Play();
        GoTo(host, All<BossPortal>().First(), true);
        var marker = All<PlayerPositionIdentifier>().Single().transform;
        // The player is moved exactly onto the boss room's marker.
        Assert.Equal(marker.position, Player.transform.position);
        var camera = TestKit.Find<CinemachineCamera>("CameraPack/VirtualCamera").transform;
        // The camera is snapped beside the marker, within 12 units and with a pitch of 0.
        Assert.True(Vector3.Distance(camera.position, marker.position) < 12);
        Assert.Equal(0, camera.eulerAngles.x, 2);
    }

    [Fact]
    public void Job26_FogRevealsADiscAroundThePlayerAndTheCompassFollowsTheView()
    {
        var host = Play();
        // Gives the fog update time to run around the spawn point.
        host.Run("wait 0.5");
        var fog = All<FogOfWar>().Single();
        var p = Player.transform.position;
        // The fog texture is 256 texels across a 70-unit span starting at -5, e.g. x = 25 gives
        // (30 / 70) × 256 = 109.7, cut to 109.
        int Texel(float world) => (int)((world + 5) / 70 * 256);
        // A reveal radius of 5 units: 5 × 256 / 70 = 18.3 rounds up to 19. The texel at 18 from
        // the centre must be clear and the one at 21 fogged.
        var radius = Mathf.CeilToInt(5 * 256 / 70f);
        Assert.Equal(0, fog.fogTexture.GetPixel(Texel(p.x), Texel(p.z)).a);
        Assert.Equal(0, fog.fogTexture.GetPixel(Texel(p.x) + radius - 1, Texel(p.z)).a);
        Assert.Equal(1, fog.fogTexture.GetPixel(Texel(p.x) + radius + 2, Texel(p.z)).a);
        var icon = TestKit.Find<RectTransform>("Canvas/MapScreen/FogMap/PlayerIcon");
        // The same 70-unit span maps onto a 500-wide map centred on 0, e.g. x = 25 gives (30 / 70)
        // × 500 − 250 = −35.7.
        Assert.Equal((p.x + 5) / 70 * 500 - 250, icon.anchoredPosition.x, 2);
        // A yaw of 90 must put the compass strip at x = −200.
        TestKit.Find<Transform>("CameraPack/VirtualCamera").rotation = Quaternion.Euler(35, 90, 0);
        host.Run("wait 0.1");
        Assert.Equal(-200, TestKit.Find<RectTransform>("Canvas/Hud/Compass/Strip").anchoredPosition.x, 1);
    }

    [Fact]
    public void Job27_WorldPiecesRunOnFrames()
    {
        var host = Play();
        // Each chest shows exactly one of its two zones.
        Assert.All(All<Chest>(), c => Assert.Single(new[] { "LockedZone", "UnlockedZone" }, z => c.transform.Find(z).gameObject.activeSelf));
        // Each ChildRandomizer keeps exactly one child.
        Assert.All(All<ChildRandomizer>(), d => Assert.Equal(1, d.transform.childCount));
        Assert.DoesNotContain(All<Enemy>(), e => e.enemyType == "Skeleton King");
        var torch = All<TorchDistancceShutoff>().First();
        GoTo(host, torch);
        // The wait gives the distance check time to run.
        host.Run("wait 0.6");
        Assert.True(torch.transform.Find("Light").gameObject.activeSelf);
        // The point (500, 500) is far from every room, which must switch the torch light and the
        // statue groups off.
        host.Run("move Player 500 0.2 500", "wait 0.6");
        Assert.False(torch.transform.Find("Light").gameObject.activeSelf);
        Assert.All(All<EnableWhenNearPlayer>(), e => Assert.False(e.transform.Find("Statues").gameObject.activeSelf));
        var platform = All<PermaRotateY>().First();
        GoTo(host, platform);
        var turned = platform.transform.eulerAngles.y;
        host.Run("wait 0.5");
        // Standing on a rotating platform makes it the player's parent, and the platform keeps
        // turning.
        Assert.Same(platform.transform, Player.transform.parent);
        Assert.NotEqual(turned, platform.transform.eulerAngles.y);
        // A new trigger tagged MovingPlatform at the player's position takes over as the parent.
        var second = new GameObject("SecondPlatform") { tag = "MovingPlatform" };
        second.AddComponent<BoxCollider>().isTrigger = true;
        second.transform.position = Player.transform.position;
        host.Run("wait 0.1");
        Assert.Same(second.transform, Player.transform.parent);
        host.Run("move Player 500 0.2 500");
        Assert.Null(Player.transform.parent);
        // Read before entering the zone. Entering it twice must grant a quarter of nextLevelExp
        // only once.
        var xp = GameStatus.playerCharacter.nextLevelExp / 4;
        var zone = All<XpZone>().First();
        GoTo(host, zone);
        host.Run("move Player 500 0.2 500");
        GoTo(host, zone);
        Assert.Equal(xp, GameStatus.playerCharacter.Exp);
    }

    [Fact]
    public void Job27_CameraOrbitClippingRagdollAndPush()
    {
        var host = Play();
        var vcam = TestKit.Find<Transform>("CameraPack/VirtualCamera");
        var composer = vcam.GetComponent<CinemachinePositionComposer>();
        // The default camera distance of 9 is the value the wall test below pulls in from.
        Assert.Equal(9, composer.CameraDistance);
        var wall = new GameObject("TestWall") { layer = DungeonPrefabs.WallLayer };
        wall.AddComponent<BoxCollider>().size = new Vector3(20, 20, 0.2f);
        // A wide wall on the wall layer, 3 units behind the player, must pull the camera in to
        // between 2 and 8.9.
        wall.transform.position = Player.transform.position + new Vector3(0, 0, -3);
        host.Run("wait 0.1");
        Assert.InRange(composer.CameraDistance, 2, 8.9f);
        var yaw = vcam.eulerAngles.y;
        // Without the right mouse button held, horizontal mouse movement leaves the yaw unchanged.
        host.Run("mouse \"Mouse X\" 5");
        Assert.Equal(yaw, vcam.eulerAngles.y, 3);
        Input.Press(KeyCode.Mouse1);
        host.Run("mouse \"Mouse X\" 5", "mouse \"Mouse X\" 5");
        Input.Release(KeyCode.Mouse1);
        Assert.NotEqual(yaw, vcam.eulerAngles.y);
        var crate = All<Rigidbody>().First(r => r.name == "Crate");
        // Stands 2 units on the crate's −x side and then moves onto it, so the crate must be
        // pushed toward +x.
        host.Run(string.Format(CultureInfo.InvariantCulture, "move Player {0} 0.2 {1}", crate.transform.position.x - 2, crate.transform.position.z));
        host.Run(string.Format(CultureInfo.InvariantCulture, "move Player {0} 0.2 {1}", crate.transform.position.x, crate.transform.position.z));
        Assert.True(crate.velocity.x > 0);
        var hips = Player.transform.Find("Hips").GetComponent<Rigidbody>();
        // The hips stay kinematic while the player is alive. Dying disables the animator and hands
        // the hips to physics.
        Assert.True(hips.isKinematic);
        host.Run("send Player Die");
        Assert.False(Player.GetComponentInChildren<Animator>().enabled || hips.isKinematic);
        Assert.Equal(GameStateId.Died, State);
    }

    [Fact]
    public void Job30_ScreenshotsWriteOnePngPerPrefab()
    {
        // Loading the Screenshots scene must leave one png per prefab under Resources/Prefabs in
        // the generator's output folder, named after the prefab.
        TestKit.NewHost("Screenshots");
        var generator = All<PrefabScreenshotGenerator>().Single();
        var prefabs = Resources.LoadAll("Prefabs", typeof(GameObject));
        Assert.NotEmpty(prefabs);
        Assert.All(prefabs, p => Assert.True(File.Exists(Path.Combine(generator.outputFolder, p.name + ".png"))));
    }
}
