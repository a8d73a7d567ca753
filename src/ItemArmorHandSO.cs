/*
 * Glove armor asset; OnEnable copies ArmorHands into the base ItemSO slot field.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemArmorHandSO", menuName = "Items/Armors/Armor Gloves")]
public class ItemArmorHandSO : ItemArmorSO
{
    public readonly new ItemSlot slot = ItemSlot.ArmorHands;

    void OnEnable()
    {
        base.slot = slot;
    }
}
