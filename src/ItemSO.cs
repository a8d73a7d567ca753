using UnityEngine;

/// <summary>
/// Base of every item asset. The asset's name is the name shown to the player; id is what the
/// save and ItemDatabase look items up by.
/// </summary>
public class ItemSO : ScriptableObject
{
    public string id;

    public Sprite image;

    /// <summary>
    /// Price shown in the shop.
    /// </summary>
    public int value;

    /// <summary>
    /// The equip switches read the slot through ItemSO, so an asset's slot is set here; the armour
    /// subclasses copy their fixed slot into it when they are loaded.
    /// </summary>
    public ItemSlot slot;

    public GameObject prefab;
}
