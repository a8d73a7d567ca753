/*
 * Describes one placement of a map module: its prefab, the rotation applied to it and the contact
 * on each side, keyed by grid direction. Two placements fit when this module's contact toward a
 * neighbour matches the neighbour's contact facing back. InstantiatePrefab spawns the prefab under
 * the map at a local position with that rotation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapModuleState
{
    public MapModuleState(MapModule prefab, Vector3 rotation)
    {
        Prefab = prefab;
        Rotation = rotation;
        // Starts empty, so both modules need entries for the directions involved before they can
        // be matched.
        Contacts = new();
    }

    public MapModule Prefab { get; private set; }
    public Vector3 Rotation { get; private set; }
    public Dictionary<Vector2, ContactSO> Contacts { get; private set; }

    public bool IsMatchingModules(MapModuleState otherModuleState, Vector2 direction)
    {
        (var contactA, var contactB) = GetConnectedContacts(otherModuleState, direction);
        return contactA.IsMatchingContacts(contactB);
    }

    public (ContactSO, ContactSO) GetConnectedContacts(MapModuleState otherModuleState, Vector2 direction)
    {
        // Looks up the opposite side on the neighbour: for direction (1,0) it pairs
        // Contacts[(1,0)] here with Contacts[(-1,0)] there; a missing key throws
        // KeyNotFoundException.
        return (Contacts[direction], otherModuleState.Contacts[-direction]);
    }

    public GameObject InstantiatePrefab(Map map, Vector3 localPosition)
    {
        var go = UnityEngine.Object.Instantiate(Prefab);
        go.transform.parent = map.transform;
        go.transform.localPosition = localPosition;
        go.transform.Rotate(Rotation);
        return go.gameObject;
    }
}
