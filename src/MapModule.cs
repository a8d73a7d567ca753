using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dungeon module prefab: one grid cell of the map, with a contact type on each of its four sides
/// as it stands unturned.
/// </summary>
public class MapModule : MonoBehaviour
{
    [SerializeField]
    private bool isWalkable = true;

    [Header("Contacts (unturned)")]
    [SerializeField]
    public ContactSO forwardContact;
    [SerializeField]
    public ContactSO rightContact;
    [SerializeField]
    public ContactSO backContact;
    [SerializeField]
    public ContactSO leftContact;

    public bool IsWalkable
    {
        get { return isWalkable; }
    }

    /// <summary>
    /// The module's four turns about Y, 0, 90, 180 and 270 degrees, element 0 unturned. Turning by
    /// 90 degrees moves each side a quarter turn clockwise seen from above: the forward side faces
    /// right, right faces back, back faces left and left faces forward. Each call makes new states.
    /// </summary>
    public List<MapModuleState> GetMapModulesFromPrefab()
    {
        // Sides in clockwise order, so a quarter turn moves a side to the next direction.
        Vector2[] directions = new Vector2[]
        {
            ContactDirectionInMap.Forward,
            ContactDirectionInMap.Right,
            ContactDirectionInMap.Back,
            ContactDirectionInMap.Left
        };
        ContactSO[] contacts = new ContactSO[] { forwardContact, rightContact, backContact, leftContact };

        var states = new List<MapModuleState>();
        for (int turn = 0; turn < 4; turn++)
        {
            var state = new MapModuleState(this, new Vector3(0, turn * 90, 0));
            for (int side = 0; side < 4; side++)
            {
                state.Contacts[directions[(side + turn) % 4]] = contacts[side];
            }
            states.Add(state);
        }
        return states;
    }
}
