/*
 * Melee weapon asset type, creatable from the Items/Weapons menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemWeaponMeleeSO", menuName = "Items/Weapons/Melee Weapon")]
public class ItemWeaponMeleeSO : ItemWeaponSO
{
    public readonly new ItemSlot slot;
}
