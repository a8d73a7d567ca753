using UnityEngine;

/// <summary>
/// Boots armor asset whose slot is fixed to ArmorBoots.
/// </summary>
[CreateAssetMenu(fileName = "ItemArmorBootSO", menuName = "Items/Armors/Armor Boots")]
public class ItemArmorBootSO : ItemArmorSO
{
    /// <summary>
    /// This hides ItemSO.slot; OnEnable copies it there, so code that reads slot through a
    /// base reference sees this value too.
    /// </summary>
    public readonly new ItemSlot slot = ItemSlot.ArmorBoots;

    void OnEnable()
    {
        base.slot = slot;
    }
}
