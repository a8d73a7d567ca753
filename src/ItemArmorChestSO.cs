/*
 * Chest armor asset; OnEnable copies ArmorChest into the base ItemSO slot field.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemArmorChestSO", menuName = "Items/Armors/Armor Chest")]
public class ItemArmorChestSO : ItemArmorSO
{
    public readonly new ItemSlot slot = ItemSlot.ArmorChest;

    void OnEnable()
    {
        base.slot = slot;
    }
}
