using UnityEngine;

/// <summary>
/// Head armor asset whose slot is fixed to ArmorHead. A helmet can hide the hair and the head
/// under it.
/// </summary>
[CreateAssetMenu(fileName = "ItemArmorHeadSO", menuName = "Items/Armors/Armor Head")]
public class ItemArmorHeadSO : ItemArmorSO
{
    public readonly new ItemSlot slot = ItemSlot.ArmorHead;

    void OnEnable()
    {
        base.slot = slot;
    }

    public bool removeHairs;

    public bool removeHead;
}
