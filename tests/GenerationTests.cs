using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules Map's generation rests on: a module's turned contacts and a cell's pruning.</summary>
public class GenerationTests
{
    static MapModule Module(ContactSO forward, ContactSO right, ContactSO back, ContactSO left)
    {
        var module = SceneKit.Add<MapModule>("Module");
        module.forwardContact = forward;
        module.rightContact = right;
        module.backContact = back;
        module.leftContact = left;
        return module;
    }

    [Fact]
    public void EachTurnKeysTheContactsByTheDirectionTheSideFacesOnceBuilt()
    {
        TestKit.NewHost();
        var open = ScriptableObject.CreateInstance<ContactSO>();
        var states = Module(open, DungeonPrefabs.Wall, DungeonPrefabs.Wall, DungeonPrefabs.Wall).GetMapModulesFromPrefab();

        Assert.Equal(4, states.Count);
        Assert.Equal(Vector3.zero, states[0].Rotation);
        foreach (var state in states)
        {
            Assert.Equal(4, state.Contacts.Count);
            // The open side, turned as InstantiatePrefab turns the prefab, faces the grid step it is keyed by.
            var facing = Quaternion.Euler(state.Rotation) * Vector3.forward;
            Assert.Equal(new Vector2(Mathf.Round(facing.x), Mathf.Round(facing.z)), state.Contacts.Single(c => c.Value == open).Key);
        }
    }

    /// <summary>A map row of cells along x, each holding every turn of the given modules; Awake is not run.</summary>
    static Map Row(int length, params MapModule[][] modules)
    {
        var go = SceneKit.Obj("Map", (Transform)null, false);
        var map = go.AddComponent<Map>();
        map.mapCellsMatrix = new MapCell[length, 1];
        for (int x = 0; x < length; x++)
        {
            var states = modules[x].SelectMany(m => m.GetMapModulesFromPrefab()).ToList();
            map.mapCellsMatrix[x, 0] = new MapCell(map, new Vector2Int(x, 0), states);
        }
        return map;
    }

    [Fact]
    public void SelectingAStatePrunesTheNeighboursAndSpreads_AContradictionAnswersFalse()
    {
        TestKit.NewHost();
        var pass = DungeonPrefabs.Passage;
        var wall = DungeonPrefabs.Wall;
        var deadEnd = Module(pass, wall, wall, wall);
        var corridor = Module(pass, wall, pass, wall);
        var closed = Module(wall, wall, wall, wall);

        var map = Row(3, new[] { deadEnd }, new[] { corridor, closed }, new[] { deadEnd, closed });
        // The dead end opening to the right (+x) leaves the middle cell only corridors open left and right,
        // and then the last cell only the dead end opening back to the left.
        Assert.True(map.mapCellsMatrix[0, 0].TrySelectState(states => states.Single(s => s.Contacts[ContactDirectionInMap.Right] == pass)));
        Assert.All(map.mapCellsMatrix[1, 0].States, s => Assert.True(s.Prefab == corridor && s.Contacts[ContactDirectionInMap.Left] == pass && s.Contacts[ContactDirectionInMap.Right] == pass));
        Assert.Equal(2, map.mapCellsMatrix[1, 0].States.Count);
        var last = Assert.Single(map.mapCellsMatrix[2, 0].States);
        Assert.Equal(pass, last.Contacts[ContactDirectionInMap.Left]);

        var dead = Row(2, new[] { deadEnd }, new[] { closed });
        Assert.False(dead.mapCellsMatrix[0, 0].TrySelectState(states => states.Single(s => s.Contacts[ContactDirectionInMap.Right] == pass)));
        Assert.Empty(dead.mapCellsMatrix[1, 0].States);
    }
}
