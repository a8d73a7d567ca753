/*
 * Upper-arm armor asset; OnEnable copies ArmorUpperArm into the base ItemSO slot field.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemArmorUpperArmSO", menuName = "Items/Armors/Armor Upper Arm")]
public class ItemArmorUpperArmSO : ItemArmorSO
{
    public readonly new ItemSlot slot = ItemSlot.ArmorUpperArm;

    void OnEnable()
    {
        base.slot = slot;
    }
}
