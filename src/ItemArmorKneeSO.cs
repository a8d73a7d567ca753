/*
 * Knee armor asset; OnEnable copies ArmorKnees into the base ItemSO slot field.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemArmorKneeSO", menuName = "Items/Armors/Armor Knees")]
public class ItemArmorKneeSO : ItemArmorSO
{
    public readonly new ItemSlot slot = ItemSlot.ArmorKnees;

    void OnEnable()
    {
        base.slot = slot;
    }
}
