using UnityEngine;

/// <summary>
/// Shared weapon data.
/// </summary>
public class ItemWeaponSO : ItemSO
{
    public ItemSlot slot;

    public float damages;

    public bool isTwoHanded;
}
