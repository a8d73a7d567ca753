/*
 * Hip armor asset; OnEnable copies ArmorHips into the base ItemSO slot field.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemArmorHipsSO", menuName = "Items/Armors/Armor Hips")]
public class ItemArmorHipsSO : ItemArmorSO
{
    public readonly new ItemSlot slot = ItemSlot.ArmorHips;

    void OnEnable()
    {
        base.slot = slot;
    }
}
