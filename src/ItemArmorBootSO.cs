using UnityEngine;

/// <summary>
/// Boots armor asset whose slot is fixed to ArmorBoots.
/// </summary>
[CreateAssetMenu(fileName = "ItemArmorBootSO", menuName = "Items/Armors/Armor Boots")]
public class ItemArmorBootSO : ItemArmorSO
{
    /// <summary>
    /// This hides ItemArmorSO.slot. Code that reads slot through an ItemArmorSO reference sees the
    /// base field, not this value.
    /// </summary>
    public readonly new ItemSlot slot = ItemSlot.ArmorBoots;
}
