/*
 * Generates a grid of cells by narrowing each cell's candidate module states, then builds the
 * chosen prefabs in the scene. Awake runs the sequence: it picks start and boss cells, seeds the
 * grid, and fills it by resolving the least-constrained open cell until each has one state. A
 * breadth-first search from the start then checks that walkable cells connect through passage
 * contacts. Poorly connected regions are reopened and refilled, or dropped when few and not
 * holding the boss; otherwise the whole grid is regenerated. The final grid drives tile
 * instantiation, player placement, minimap framing and navmesh baking.
 */
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Unity.AI.Navigation;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

public class Map : MonoBehaviour
{
    [SerializeField]
    private Vector2Int mapSize = new Vector2Int(5, 5);
    /// <summary>
    /// World distance between neighbouring cells; cell (i, j) is placed at (i * cellSize, 0, j *
    /// cellSize).
    /// </summary>
    public float cellSize;
    [SerializeField]
    private MapModule borderModule;
    [SerializeField]
    private MapModule startModule;
    [SerializeField]
    private MapModule bossModule;
    [SerializeField]
    private MapModule[] mapModules;
    [SerializeField]
    private NavMeshSurface navMeshSurface;
    [SerializeField]
    public GameObject player;
    [SerializeField]
    public GameObject cameraPack;
    /// <summary>
    /// Contact types that count as an open passage; two neighbouring walkable cells connect only
    /// when both facing contacts are in this set.
    /// </summary>
    [SerializeField]
    private ContactSO[] passageContactType;
    [SerializeField]
    private Camera minimapCamera;
    [SerializeField]
    private PlayerMinimapUI playerMinimapUI;

    /// <summary>
    /// Dimension 0 of the matrix is indexed by x, so this equals mapSize.x once InitializeMap has
    /// assigned the matrix.
    /// </summary>
    public int rowsCount
    {
        get { return mapCellsMatrix.GetLength(0); }
    }
    /// <summary>
    /// Dimension 1 is indexed by y, so this equals mapSize.y.
    /// </summary>
    public int columnsCount
    {
        get { return mapCellsMatrix.GetLength(1); }
    }

    /// <summary>
    /// Indexed [x, y]; each cell holds its remaining candidate states, and a resolved cell has
    /// exactly one.
    /// </summary>
    public MapCell[,] mapCellsMatrix;
    /// <summary>
    /// Flattened copy of mapCellsMatrix for LINQ scans; it must be rebuilt whenever the matrix is
    /// replaced, as InitializeMap and ReinitializeUnreachableCells do.
    /// </summary>
    private MapCell[] mapCellsArray;
    /// <summary>
    /// Cells with one state whose prefab is walkable, refreshed by CollectWalkableCells before each
    /// reachability search.
    /// </summary>
    private List<MapCell> walkableCells;
    /// <summary>
    /// Counts FillCells calls across all attempts, including refills during reachability
    /// adjustment, and caps the retry loop in Awake.
    /// </summary>
    private int iterations = 0;

    /// <summary>
    /// Keys are only added here, each starting at 0, and existing counts are kept across
    /// regenerations.
    /// </summary>
    public Dictionary<MapModule, int> prefabUsage = new Dictionary<MapModule, int>();

    // World
    private List<GameObject> worldCells = new List<GameObject>();

    Vector2Int startPosition;
    Vector2Int bossPosition;

    /// <summary>
    /// Set in Awake, so the most recently awakened Map is the one exposed.
    /// </summary>
    public static Map Instance;
    private void Awake()
    {
        Instance = this;

        var sw = new Stopwatch();
        sw.Start();
        // A fresh seed each run, logged so a layout can be reproduced by passing the same value to
        // Random.InitState.
        var seed = Random.Range(0, int.MaxValue);
        Random.InitState(seed);
        UnityEngine.Debug.Log("################################");
        UnityEngine.Debug.Log("###### SEED =  " + seed + " ######");
        UnityEngine.Debug.Log("################################");

        bool isMapFilled = false, isMapReachable = false;
        // Retries with new start and boss positions until the grid is fully resolved and
        // connected; no new attempt starts once 64 FillCells calls have run, and the last attempt
        // is still built below.
        while ((!isMapFilled || !isMapReachable) && iterations < 64)
        {
            startPosition = generateStartingLocation();
            bossPosition = generateBossLocation(new Vector2Int[] { startPosition});

            InitializeMap();
            FillCells();
            // Any count other than one means the fill stopped early, so reachability is not
            // checked for this attempt.
            isMapFilled = !mapCellsArray.Any(c => c.States.Count != 1);
            if (isMapFilled) isMapReachable = EnsureReachabilityWithAdjustment();
        }
        sw.Stop();
        Debug.Log("###### startPosition " + startPosition);
        Debug.Log("###### bossPosition " + bossPosition);
        UnityEngine.Debug.Log("###### DONE ON " + iterations + " ITERATIONS IN " + sw.ElapsedMilliseconds + "ms ######");
        UnityEngine.Debug.Log("################################");

        // Tiles must exist before BuildNavMesh so the baked surface includes their geometry.
        CreateMapOnWorld();
        PlacePlayer();
        ComputeMinimapParams();
        InitializeNavMesh();
    }

    private void ComputeMinimapParams()
    {
        // Spans from the first to the last cell position, so the camera is centred on the grid;
        // cellSize 10 and mapSize 5 give a span of 40 and a centre of 20.
        float sizeX = cellSize * (mapSize.x - 1);
        float sizeZ = cellSize * (mapSize.y - 1);

        minimapCamera.transform.position = new Vector3(sizeX / 2, 100, sizeZ / 2);
        // Fits whichever axis needs more room, dividing the x span by aspect; with the numbers
        // above and aspect 2, the z term is 15 and the x term is 30 / 4 = 7.5, so the size is 15.
        minimapCamera.orthographicSize = Mathf.Max((sizeZ - cellSize) / 2 , (sizeX - cellSize) / (2 * minimapCamera.aspect));

        Bounds mapBounds = default(Bounds);

        mapBounds.center = new Vector3(sizeX / 2, 0, sizeZ / 2);
        // Extents drop one cellSize from the span; with the example numbers the bounds run from 5
        // to 35 on each axis.
        mapBounds.extents = new Vector3((sizeX - cellSize) / 2, 0.5f, (sizeZ - cellSize) / 2);

        playerMinimapUI.mapBounds = mapBounds;
        // Scales with grid width: mapSize.x 5 gives 0.5.
        playerMinimapUI.minimapScale = mapSize.x / 10.0f;
    }

    private void PlacePlayer()
    {
        float spawnHeight = 0.2f;
        // Player and camera rig share the start cell's world position, lifted slightly above
        // ground.
        Vector3 playerPos = new Vector3(startPosition.x * cellSize, spawnHeight, startPosition.y * cellSize);

        Debug.Log("###### playerPos " + playerPos);
        player.transform.position = playerPos;
        cameraPack.transform.position = playerPos;
    }

    private void InitializeNavMesh()
    {
        navMeshSurface.BuildNavMesh();
    }

    private Vector2Int generateStartingLocation()
    {
        // The integer Random.Range upper bound is exclusive, so x lies in 2..mapSize.x - 3, at
        // least two cells from every edge; a 5 x 5 map always yields (2, 2).
        return new Vector2Int(Random.Range(2, mapSize.x - 2),
                              Random.Range(2, mapSize.y - 2));
    }

    /// <summary>
    /// Picks a random cell on the ring one step inside the border: a random x on row 1 or row
    /// mapSize.y - 2, or a random y on column 1 or column mapSize.x - 2, drawing again while the
    /// result is in excludes.
    /// </summary>
    private Vector2Int generateBossLocation(Vector2Int[] excludes)
    {
        Vector2Int bossPos;
        do
        {
            int x = 0;
            int z = 0;
            if (Random.Range(0, 2) > 0)
            {
                x = Random.Range(1, mapSize.x - 1);
                z = Random.Range(0, 2) > 0 ? 1 : mapSize.y - 2;
            }
            else
            {
                x = Random.Range(0, 2) > 0 ? 1 : mapSize.x - 2;
                z = Random.Range(1, mapSize.y - 1);
            }
            bossPos = new Vector2Int(x, z);
        } while (excludes.Contains(bossPos));
        return bossPos;
    }

    private void InitializeMap()
    {
        mapCellsMatrix = new MapCell[mapSize.x, mapSize.y];

        var mapModules = GetMapModules();

        for (int i = 0; i < mapSize.x; i++)
        {
            for (int j = 0; j < mapSize.y; j++)
            {
                Vector2Int pos = new Vector2Int(i, j);

                // Boss and start checks come before the border check, so those positions keep
                // their own modules even on an edge.
                if (pos == bossPosition)
                {
                    mapCellsMatrix[i, j] = new MapCell(this, pos, bossModule.GetMapModulesFromPrefab());
                    continue;
                }

                if (pos == startPosition)
                {
                    mapCellsMatrix[i, j] = new MapCell(this, pos, startModule.GetMapModulesFromPrefab());
                    mapCellsMatrix[i, j].IsStartingZone = true;
                    continue;
                }

                if (i==0 || j==0 || i == mapSize.x - 1 || j == mapSize.y - 1)
                {
                    // The border state is listed twice so the count is 2: FillCells still treats
                    // the cell as open and selects for it, and either pick gives the same state.
                    mapCellsMatrix[i, j] = new MapCell(this, pos,
                        new List<MapModuleState>() { borderModule.GetMapModulesFromPrefab()[0],
                                                     borderModule.GetMapModulesFromPrefab()[0]});
                    continue;
                }

                // Each interior cell gets its own list copy, so changes to one cell's list leave
                // the others and the shared source untouched.
                mapCellsMatrix[i, j] = new MapCell(this, pos, new List<MapModuleState>(mapModules));
            }
        }
        // Cast enumerates a multidimensional array as [0,0], [0,1] and so on, so the array is
        // ordered by x, then y.
        mapCellsArray = mapCellsMatrix.Cast<MapCell>().ToArray();
        InitializePrefabUsage();
    }

    /// <summary>
    /// Repeatedly takes the first cell, in array order, among those with the fewest candidates
    /// above one and asks it to pick a uniformly random state; the open set is recomputed from
    /// current counts on each pass. A failed pick ends the fill early, leaving cells that the
    /// caller's count check rejects.
    /// </summary>
    private void FillCells()
    {
        MapCell nextMapCell = null;

        do
        {
            MapCell[] mapCellsWithMultipleChoices = mapCellsArray.Where(c => c.States.Count > 1).ToArray();
            if (mapCellsWithMultipleChoices.Length == 0)
            {
                Debug.Log($"////////////////// NO MORE \\\\\\\\\\\\\\\\\\");
            }
            int minStatesCount = mapCellsWithMultipleChoices.Min(c => c.States.Count);
            nextMapCell = mapCellsWithMultipleChoices.First(c => c.States.Count == minStatesCount);

            bool didResolvedSuccess = nextMapCell.TrySelectState((states) => states[Random.Range(0, states.Count)]);
            if (!didResolvedSuccess) break;

        } while (mapCellsArray.Where(c => c.States.Count > 1).ToArray().Length > 0);

        // Counted once per call, whether the fill finished or stopped early.
        ++iterations;
    }

    private void CreateMapOnWorld()
    {
        for (int i = 0; i < mapSize.x; i++)
        {
            for (int j = 0; j < mapSize.y; j++)
            {
                Vector3 instancePos = new Vector3(i * cellSize, 0, j * cellSize);

                // Cells whose states were cleared as unreachable are skipped, leaving an empty gap
                // in the world.
                if (mapCellsMatrix[i, j].States.Count > 0)
                {
                    GameObject instance = mapCellsMatrix[i, j].States[0].InstantiatePrefab(this, instancePos);
                    worldCells.Add(instance);
                }
            }
        }
    }

    /// <summary>
    /// Logs one line per x index listing each cell's candidate count along y.
    /// </summary>
    private void VisualizeMap()
    {
        Debug.Log("================== STATES MAP ==================");

        for (int i = 0; i < mapSize.x; i++)
        {
            string row = "";
            for (int j = 0; j < mapSize.y; j++)
            {
                row += mapCellsMatrix[i, j].States.Count + " ";
            }
            Debug.Log(row);
        }

        Debug.Log("================================================");
    }

    /// <summary>
    /// Collects candidate states from every configured module except startModule; boss and border
    /// modules are not filtered here.
    /// </summary>
    private List<MapModuleState> GetMapModules()
    {
        var mapModules = new List<MapModuleState>();
        foreach (var mapModule in this.mapModules)
        {
            if (mapModule == startModule) continue;
            mapModules.AddRange(mapModule.GetMapModulesFromPrefab());
        }
        return mapModules;
    }

    private void InitializePrefabUsage()
    {
        foreach (var module in mapModules)
        {
            if (!prefabUsage.ContainsKey(module))
            {
                prefabUsage[module] = 0;
            }
        }
    }

    /// <summary>
    /// A cell is walkable only when resolved to one state with a walkable prefab; any exception
    /// while reading a cell logs a warning and leaves that cell out.
    /// </summary>
    private void CollectWalkableCells()
    {
        walkableCells = new List<MapCell>();
        var matrix = mapCellsMatrix;
        int lastIndexX = matrix.GetUpperBound(0);
        int lastIndexZ = matrix.GetUpperBound(1);
        for (int x = matrix.GetLowerBound(0); x <= lastIndexX; ++x)
        {
            for (int z = matrix.GetLowerBound(1); z <= lastIndexZ; ++z)
            {
                var cell = matrix[x, z];
                try
                {
                    if (cell.States.Count == 1 && cell.States[0].Prefab.IsWalkable)
                    {
                        walkableCells.Add(cell);
                    }
                }
                catch {
                    Debug.LogWarning("WTF???");
                }
            }
        }
    }

    /// <summary>
    /// Breadth-first search from the walkable starting cell; it returns false when the start itself
    /// is not walkable, and true only if every walkable cell is visited.
    /// </summary>
    private bool AreWalkableCellsReachable()
    {
        var visited = new HashSet<Vector2Int>();
        var queue = new Queue<MapCell>();

        var startCell = walkableCells.FirstOrDefault(cell => cell.IsStartingZone);
        if (startCell == null) return false;

        queue.Enqueue(startCell);
        visited.Add(startCell.PositionInMap);

        while (queue.Count > 0)
        {
            var currentCell = queue.Dequeue();

            foreach (var adjPos in currentCell.AdjacentCellsPositions)
            {
                if (!visited.Contains(adjPos))
                {
                    var adjCell = mapCellsMatrix[adjPos.x, adjPos.y];
                    if (walkableCells.Contains(adjCell))
                    {
                        // The step to the neighbour is a unit vector such as (0, 1) for the cell
                        // at y + 1, matching ContactDirectionInMap, and selects which pair of
                        // facing contacts is compared.
                        var (currentContact, adjCellContact) = currentCell.States[0].GetConnectedContacts(adjCell.States[0], (Vector2)(adjPos - currentCell.PositionInMap));

                        // A neighbour is marked visited only when a passage is found, so a cell
                        // blocked from one side can still be reached later from another.
                        if (passageContactType.Contains(currentContact) && passageContactType.Contains(adjCellContact))
                        {
                            visited.Add(adjPos);
                            queue.Enqueue(adjCell);
                        }
                    }
                }
            }
        }

        // Check if all walkable cells were visited
        return walkableCells.All(cell => visited.Contains(cell.PositionInMap));
    }

    /// <summary>
    /// Same check as AreWalkableCellsReachable, with the walkable set collected first.
    /// </summary>
    private bool EnsureReachability()
    {
        CollectWalkableCells();
        if (!AreWalkableCellsReachable())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs the same search and returns the walkable cells it did not reach; if the start cell is
    /// not walkable, the walkableCells list itself is returned, so every walkable cell counts as
    /// unreachable.
    /// </summary>
    private List<MapCell> GetUnreachableCells()
    {
        var visited = new HashSet<Vector2Int>();
        var queue = new Queue<MapCell>();

        var startCell = walkableCells.FirstOrDefault(cell => cell.IsStartingZone);
        if (startCell == null) return walkableCells;

        queue.Enqueue(startCell);
        visited.Add(startCell.PositionInMap);

        while (queue.Count > 0)
        {
            var currentCell = queue.Dequeue();

            foreach (var adjPos in currentCell.AdjacentCellsPositions)
            {
                if (!visited.Contains(adjPos))
                {
                    var adjCell = mapCellsMatrix[adjPos.x, adjPos.y];
                    if (walkableCells.Contains(adjCell))
                    {
                        var (currentContact, adjCellContact) = currentCell.States[0].GetConnectedContacts(adjCell.States[0], (Vector2)(adjPos - currentCell.PositionInMap));

                        if (passageContactType.Contains(currentContact) && passageContactType.Contains(adjCellContact))
                        {
                            visited.Add(adjPos);
                            queue.Enqueue(adjCell);
                        }
                    }
                }
            }
        }

        return walkableCells.Where(cell => !visited.Contains(cell.PositionInMap)).ToList();
    }

    /// <summary>
    /// Builds a new matrix where each cell is pinned to its current state, listed twice so
    /// FillCells selects it again with the same result. It then reopens each unreachable interior
    /// cell and its interior neighbours to the full candidate list; start, boss and border cells
    /// are never reopened. It reads States[0] of every cell, so all cells must already hold a
    /// state.
    /// </summary>
    private void ReinitializeUnreachableCells(List<MapCell> unreachableCells)
    {
        MapCell[,] newMapCellsMatrix = new MapCell[mapSize.x, mapSize.y];
        for (int i = 0; i < mapSize.x; i++)
        {
            for (int j = 0; j < mapSize.y; j++)
            {
                Vector2Int pos = new Vector2Int(i, j);
                newMapCellsMatrix[i, j] = new MapCell(this, pos, new List<MapModuleState>() { mapCellsMatrix[i, j].States[0], mapCellsMatrix[i, j].States[0] });
                if (pos == startPosition)
                {
                    newMapCellsMatrix[i, j].IsStartingZone = true;
                }
            }
        }

        foreach (var cell in unreachableCells)
        {
            if (cell.PositionInMap == startPosition || cell.PositionInMap == bossPosition || IsBorderCell(cell.PositionInMap)) continue;
            newMapCellsMatrix[cell.PositionInMap.x, cell.PositionInMap.y] = new MapCell(this, cell.PositionInMap, new List<MapModuleState>(GetMapModules()));
            foreach (var adjacentPos in cell.AdjacentCellsPositions)
            {
                MapCell adjacentCell = mapCellsMatrix[adjacentPos.x, adjacentPos.y];
                if (adjacentCell.PositionInMap == startPosition || adjacentCell.PositionInMap == bossPosition || IsBorderCell(adjacentCell.PositionInMap)) continue;
                newMapCellsMatrix[adjacentCell.PositionInMap.x, adjacentCell.PositionInMap.y] = new MapCell(this, adjacentCell.PositionInMap, new List<MapModuleState>(GetMapModules()));
            }
        }

        // The array and usage keys are refreshed to match the replaced matrix.
        mapCellsMatrix = newMapCellsMatrix;
        mapCellsArray = mapCellsMatrix.Cast<MapCell>().ToArray();
        InitializePrefabUsage();
    }

    private bool IsBorderCell(Vector2Int position)
    {
        return position.x == 0 ||
               position.y == 0 ||
               position.x == mapSize.x - 1 ||
               position.y == mapSize.y - 1;
    }

    /// <summary>
    /// Decides from the share of unreachable walkable cells. With 40 walkable cells, 20 or more
    /// unreachable rejects the map. Four or fewer (40 / 10 in integer division), none of them the
    /// boss, are emptied and the map is accepted. Otherwise they are reopened and refilled, up to 8
    /// times. A refill that leaves any cell unresolved, or any exception, also returns false so
    /// that Awake starts over.
    /// </summary>
    private bool EnsureReachabilityWithAdjustment()
    {
        int maxAttempts = 8; // Arbitrary limit to prevent infinite loops
        int attempts = 0;

        do
        {
            try
            {
                CollectWalkableCells();

                var unreachableCells = GetUnreachableCells();

                // Also rejects when there are no walkable cells, since 0 >= 0.
                if (unreachableCells.Count >= walkableCells.Count / 2) return false;

                if (unreachableCells.Count <= walkableCells.Count / 10 && isBossReachable(unreachableCells))
                {
                    // Emptied cells are skipped by CreateMapOnWorld; Awake does not recheck the
                    // filled state after this returns true.
                    clearUnreachableCells(unreachableCells);
                    return true;
                }

                if (unreachableCells.Any())
                {
                    ReinitializeUnreachableCells(unreachableCells);
                    FillCells();
                    if (mapCellsArray.Any(c => c.States.Count != 1)) return false;
                    CollectWalkableCells();
                    attempts++;
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        } while (attempts < maxAttempts);

        return false;
    }

    /// <summary>
    /// Returns false only when the boss position is in the given list.
    /// </summary>
    private bool isBossReachable(List<MapCell> unreachableCells)
    {
        foreach(var c in unreachableCells)
        {
            if (c.PositionInMap == bossPosition) return false;
        }
        return true;
    }

    /// <summary>
    /// Clearing States removes these cells from CreateMapOnWorld's output.
    /// </summary>
    private void clearUnreachableCells(List<MapCell> unreachableCells)
    {
        foreach (var c in unreachableCells)
        {
            c.States.Clear();
        }
    }
}
