// Host example: the Dungeon scene (Map generating from DungeonPrefabs, GameAgent and its screens, the player, cameras, HUD).
using ElriTro.Utils;
using MalbersAnimations.Controller;
using Unity.AI.Navigation;
using Unity.Cinemachine;
using UnityEngine;

/// <summary>
/// Assembles the playable dungeon scene in code from the templates DungeonPrefabs registers. It
/// builds the player, the cameras, the screens and HUD, and the fog of war. It then configures a
/// Map with the module pool, an exp updater for each enemy type, and a GameAgent holding references
/// to all of these. Last it connects the player's death and the Pause, Map and Interact input
/// actions to those objects.
/// </summary>
public static class DungeonScene
{
    /// <summary>
    /// A 7 by 7 grid of cells; with 10-unit cells the fog covers 70 by 70 units.
    /// </summary>
    public static readonly Vector2Int MapSize = new Vector2Int(7, 7);

    public static void Build()
    {
        // This must come first: later steps read DungeonPrefabs fields such as RunGold, Modules
        // and EnemyExp.
        DungeonPrefabs.Register();
        SceneKit.Add<AudioManager>("AudioManager");

        // Player: the Malbers animal with its collider, camera target, ragdoll bones and the world-piece scripts it carries.
        var player = SceneKit.Obj("Player");
        player.tag = "Player";
        // The CharacterController is also the player's Collider, which
        // DungeonInteractZone.InteractFrom compares against the zones.
        var body = player.AddComponent<CharacterController>();
        body.center = new Vector3(0, 0.9f, 0);
        body.height = 1.8f;
        body.radius = 0.3f;
        var animal = player.AddComponent<MAnimal>();
        player.AddComponent<PlatformFollow>();
        var push = player.AddComponent<BasicRigidBodyPush>();
        // A mask value of 1 sets only bit 0, the Default layer, so the walls on layer 8 are not
        // included.
        push.pushLayers = 1;
        push.canPush = true;
        var ragdoll = player.AddComponent<PlayerRagdoll>();
        SceneKit.Set(ragdoll, "animator", SceneKit.Add<Animator>("Model", player.transform));
        var hips = SceneKit.Add<Rigidbody>("Hips", player.transform);
        hips.transform.localPosition = new Vector3(0, 1, 0);
        var death = player.AddComponent<DungeonDeath>();
        // The player stays active on death so the ragdoll and the died screen can follow.
        death.vanish = false;
        var target = SceneKit.Add<ThirdPersonFollowTarget>("CameraTarget", player.transform);
        target.transform.localPosition = new Vector3(0, 1.5f, 0);

        // Cameras: the Cinemachine camera carrying the main camera, orbited by CameraYRotate; the minimap camera.
        var cameraPack = SceneKit.Obj("CameraPack");
        var vcam = SceneKit.Add<CinemachineCamera>("VirtualCamera", cameraPack.transform);
        vcam.Follow = target.transform;
        // Looks down at 35 degrees, and the composer keeps the camera 9 units from the target.
        vcam.transform.rotation = Quaternion.Euler(35, 0, 0);
        vcam.gameObject.AddComponent<CinemachinePositionComposer>().CameraDistance = 9f;
        vcam.gameObject.AddComponent<DungeonCameraFollow>();
        // The main camera is a child of the virtual camera, so it follows whatever
        // DungeonCameraFollow does to it.
        var mainCamera = SceneKit.Add<Camera>("Main Camera", vcam.transform);
        mainCamera.tag = "MainCamera";
        var orbit = cameraPack.AddComponent<CameraYRotate>();
        SceneKit.Set(orbit, "virtualCamera", vcam);
        SceneKit.Set(orbit, "playerTransform", player.transform);
        // Layer 8 as a mask is 1 << 8 = 256, so the camera orbit only tests wall colliders.
        SceneKit.Set(orbit, "collisionLayer", (LayerMask)(1 << DungeonPrefabs.WallLayer));
        var minimapCamera = SceneKit.Add<Camera>("MinimapCamera");
        minimapCamera.orthographic = true;
        // An orthographic camera pointing straight down.
        minimapCamera.transform.rotation = Quaternion.Euler(90, 0, 0);

        // Screens and HUD.
        var canvas = SceneKit.Canvas().transform;
        // Prepare, pause and died screens start active, while map, exit and win start inactive.
        var prepare = Screen<GamePrepareUI>("PrepareScreen", canvas, true, "Start");
        var pause = Screen<PauseUI>("PauseScreen", canvas, true, "Continue", "Settings", "Menu");
        var mapScreen = Screen<MapUI>("MapScreen", canvas, false, "Back");
        var died = Screen<GameDiedUI>("DiedScreen", canvas, true, "Home");
        var exit = Screen<ConfirmExitUI>("ExitScreen", canvas, false, "Continue", "Home");
        // The win screen reuses ConfirmExitUI with only a Home button.
        var win = Screen<ConfirmExitUI>("WinScreen", canvas, false, "Home");
        SceneKit.Text("Title", win.transform, "Victory !");
        SceneKit.Text("Title", died.transform, "You died");
        SceneKit.Text("Title", exit.transform, "Leave the dungeon ?");

        var fogMap = SceneKit.Image("FogMap", mapScreen.transform);
        fogMap.rectTransform.sizeDelta = new Vector2(500, 500);
        var mapIcon = SceneKit.Image("PlayerIcon", fogMap.transform).rectTransform;
        var objectives = SceneKit.Add<PlayerObjectivesUI>("Objectives", mapScreen.transform);
        SceneKit.Set(objectives, "objectiveList", SceneKit.Obj("List", objectives.transform));
        // Templates are created inactive.
        var objectiveTemplate = SceneKit.Obj("Template", objectives.transform, false);
        SceneKit.Text("Text", objectiveTemplate.transform);
        SceneKit.Image("SPR_Item_Active", objectiveTemplate.transform, false);
        SceneKit.Set(objectives, "objectiveTemplate", objectiveTemplate);

        var hud = SceneKit.Obj("Hud", canvas);
        var minimap = SceneKit.Add<PlayerMinimapUI>("Minimap", hud.transform);
        var minimapFog = SceneKit.Image("Fog", minimap.transform);
        minimap.minimap = minimapFog.rectTransform;
        minimap.minimap.sizeDelta = new Vector2(200, 200);
        minimap.playerIcon = SceneKit.Image("PlayerIcon", minimap.transform).rectTransform;
        minimap.player = player.transform;
        var compass = SceneKit.Add<PlayerCompassUI>("Compass", hud.transform);
        SceneKit.Set(compass, "viewDirection", mainCamera.transform);
        SceneKit.Set(compass, "compassElement", SceneKit.Image("Strip", compass.transform).rectTransform);
        SceneKit.Set(compass, "compassSize", 400f);
        var counters = SceneKit.Add<PlayerEnemiesCountersUI>("Enemies", hud.transform);
        SceneKit.Set(counters, "counterList", SceneKit.Obj("List", counters.transform));
        var counterTemplate = SceneKit.Obj("Template", counters.transform, false);
        SceneKit.Text("Text", counterTemplate.transform);
        SceneKit.Set(counters, "counterTemplate", counterTemplate);
        var goldUI = SceneKit.Add<PlayerGoldUI>("Gold", hud.transform);
        SceneKit.Set(goldUI, "goldText", SceneKit.Text("Text", goldUI.transform, DungeonPrefabs.RunGold.Value.ToString()));

        var fog = SceneKit.Add<FogOfWar>("FogOfWar");
        fog.player = player.transform;
        // 7 cells of 10 units give a 70 by 70 area, offset by half a cell to (-5, -5).
        fog.mapSize = new Vector2(MapSize.x, MapSize.y) * DungeonPrefabs.CellSize;
        fog.mapOffset = -Vector2.one * DungeonPrefabs.CellSize / 2;
        fog.textureSize = 256;
        fog.mapUI = fogMap;
        fog.playerIcon = mapIcon;
        fog.minimapUI = minimapFog;

        // The map, generated from the module prefabs in its Awake.
        var mapObject = SceneKit.Obj("Map");
        var map = mapObject.AddComponent<Map>();
        map.cellSize = DungeonPrefabs.CellSize;
        SceneKit.Set(map, "mapSize", MapSize);
        SceneKit.Set(map, "borderModule", DungeonPrefabs.Border);
        SceneKit.Set(map, "startModule", DungeonPrefabs.Start);
        SceneKit.Set(map, "bossModule", DungeonPrefabs.Boss);
        SceneKit.Set(map, "mapModules", DungeonPrefabs.Modules);
        SceneKit.Set(map, "navMeshSurface", mapObject.AddComponent<NavMeshSurface>());
        // Passed as an array holding only the Passage type.
        SceneKit.Set(map, "passageContactType", new[] { DungeonPrefabs.Passage });
        SceneKit.Set(map, "minimapCamera", minimapCamera);
        SceneKit.Set(map, "playerMinimapUI", minimap);
        map.player = player;
        map.cameraPack = cameraPack;
        // Renames the map's children by grid position; see DungeonCellNames.
        mapObject.AddComponent<DungeonCellNames>();
        SceneKit.Set(counters, "map", map);
        SceneKit.Set(objectives, "map", map);

        var expUpdater = SceneKit.Add<EnemyExpUpdater>("EnemyExpUpdater");
        foreach (var entry in DungeonPrefabs.EnemyExp)
        {
            // Spaces are removed to form field names: "Skeleton Slave" sets SkeletonSlaveBaseExp
            // and SkeletonSlaveExp.
            var field = entry.Key.Replace(" ", "");
            SceneKit.Set(expUpdater, field + "BaseExp", entry.Value.baseExp);
            SceneKit.Set(expUpdater, field + "Exp", entry.Value.exp);
        }

        var agent = SceneKit.Add<GameAgent>("GameAgent");
        // A fresh config instance with default values.
        agent.config = ScriptableObject.CreateInstance<GameAgentConfigSO>();
        agent.playerControler = animal;
        agent.camRotator = target;
        agent.exitConfirmUI = exit.gameObject;
        agent.gameWinUI = win.gameObject;
        SceneKit.Set(agent, "gamePrepareUI", prepare.gameObject);
        SceneKit.Set(agent, "gamePauseUI", pause.gameObject);
        SceneKit.Set(agent, "gameMapUI", mapScreen.gameObject);
        SceneKit.Set(agent, "gameDiedUI", died.gameObject);
        SceneKit.Set(agent, "gold", DungeonPrefabs.RunGold);
        SceneKit.Set(agent, "exp", DungeonPrefabs.RunExp);
        SceneKit.Set(agent, "minimapCamera", minimapCamera);

        // The scene's event wiring and input actions.
        death.onDeath.AddListener(ragdoll.activateRagdoll);
        death.onDeath.AddListener(agent.setGameStateDied);
        // Each action looks up GameAgent.Instance when it is pressed, not now.
        Host.Actions["Pause"] = () => GameAgent.Instance.PausePressed();
        Host.Actions["Map"] = () => GameAgent.Instance.MapPressed();
        Host.Actions["Interact"] = () =>
        {
            // No interaction while the animal's input is locked.
            if (!animal.LockInput)
            {
                DungeonInteractZone.InteractFrom(player);
            }
        };
    }

    /// <summary>A screen with its script and buttons, each button set in the script's field of the same name + "Button".</summary>
    static T Screen<T>(string name, Transform canvas, bool active, params string[] buttons) where T : MonoBehaviour
    {
        var screen = SceneKit.Add<T>(name, canvas, active);
        foreach (var button in buttons)
        {
            SceneKit.Set(screen, button + "Button", SceneKit.Button(button, screen.transform));
        }
        return screen;
    }
}

/// <summary>Host part standing for the Cinemachine brain: the camera keeps its follow target at the composer's distance.</summary>
public class DungeonCameraFollow : MonoBehaviour
{
    void LateUpdate()
    {
        var vcam = GetComponent<CinemachineCamera>();
        // Puts the camera CameraDistance units behind the target along its own view direction;
        // with 9, the target stays centred 9 units ahead.
        transform.position = vcam.Follow.position - transform.forward * GetComponent<CinemachinePositionComposer>().CameraDistance;
    }
}

/// <summary>Host part: names the built cells "Module(x,z)" by grid position, so paths a person types are readable.</summary>
public class DungeonCellNames : MonoBehaviour
{
    void Awake()
    {
        // Rounds each child's local position divided by the cell size: "Corridor(Clone)" at (20,
        // 0, 30) becomes "Corridor(2,3)".
        var size = GetComponent<Map>().cellSize;
        for (var i = 0; i < transform.childCount; i++)
        {
            var cell = transform.GetChild(i);
            cell.name = cell.name.Replace("(Clone)", "") + "(" + Mathf.RoundToInt(cell.localPosition.x / size) + "," + Mathf.RoundToInt(cell.localPosition.z / size) + ")";
        }
    }
}
