/*
 * Lower-arm armor asset; OnEnable copies ArmorLowerArm into the base ItemSO slot field.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ItemArmorLowerArmSO", menuName = "Items/Armors/Armor Lower Arm")]
public class ItemArmorLowerArmSO : ItemArmorSO
{
    public readonly new ItemSlot slot = ItemSlot.ArmorLowerArm;

    void OnEnable()
    {
        base.slot = slot;
    }
}
