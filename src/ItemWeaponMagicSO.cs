/*
 * Magic weapon asset type, creatable from the Items/Weapons menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemWeaponMagicSO", menuName = "Items/Weapons/Magic Weapon")]
public class ItemWeaponMagicSO : ItemWeaponSO
{
    public readonly new ItemSlot slot;
}
