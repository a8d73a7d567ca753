using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One grid cell of Map's generation: the module states it may still take. Selecting a state
/// prunes the neighbours, and through them the rest of the grid, to the states that still fit.
/// </summary>
public class MapCell
{
    private Map map;

    public MapCell(Map map, Vector2Int positionInMap, List<MapModuleState> states)
    {
        this.map = map;
        PositionInMap = positionInMap;
        States = states;
    }

    public List<MapModuleState> States { get; private set; }

    public Vector2Int PositionInMap { get; private set; }

    public bool IsStartingZone { get; set; }

    /// <summary>
    /// The up to four neighbours inside the grid, one step along x or y.
    /// </summary>
    public IEnumerable<Vector2Int> AdjacentCellsPositions
    {
        get
        {
            var steps = new Vector2Int[] { new Vector2Int(0, 1), new Vector2Int(1, 0), new Vector2Int(0, -1), new Vector2Int(-1, 0) };
            foreach (var step in steps)
            {
                Vector2Int position = PositionInMap + step;
                if (position.x >= 0 && position.x < map.rowsCount && position.y >= 0 && position.y < map.columnsCount)
                {
                    yield return position;
                }
            }
        }
    }

    /// <summary>
    /// Keeps only the state the selector picks, then removes from each neighbour every state that
    /// matches none of this cell's states in the step's direction, and goes on from every cell that
    /// lost states. Returns false as soon as a cell is left with no state.
    /// </summary>
    public bool TrySelectState(Func<List<MapModuleState>, MapModuleState> selector)
    {
        if (States.Count == 0)
        {
            Debug.Log("MapCell :: TrySelectState : no state left at " + PositionInMap);
            return false;
        }

        MapModuleState selected = selector(States);
        States.Clear();
        States.Add(selected);

        if (map.prefabUsage.ContainsKey(selected.Prefab))
        {
            map.prefabUsage[selected.Prefab]++;
        }

        var toVisit = new Queue<MapCell>();
        toVisit.Enqueue(this);
        while (toVisit.Count > 0)
        {
            MapCell cell = toVisit.Dequeue();
            foreach (var adjacentPosition in cell.AdjacentCellsPositions)
            {
                MapCell adjacentCell = map.mapCellsMatrix[adjacentPosition.x, adjacentPosition.y];
                Vector2 direction = (Vector2)(adjacentPosition - cell.PositionInMap);

                int removed = adjacentCell.States.RemoveAll(
                    other => !cell.States.Any(state => state.IsMatchingModules(other, direction)));
                if (removed == 0)
                {
                    continue;
                }

                if (adjacentCell.States.Count == 0)
                {
                    Debug.Log("MapCell :: TrySelectState : no state left at " + adjacentPosition);
                    return false;
                }

                if (!toVisit.Contains(adjacentCell))
                {
                    toVisit.Enqueue(adjacentCell);
                }
            }
        }
        return true;
    }
}
