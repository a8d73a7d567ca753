/// <summary>
/// Equipment slot an item goes to. WeaponMainHand comes first, so it is the default value that the
/// weapon assets keep.
/// </summary>
public enum ItemSlot
{
    WeaponMainHand,
    ArmorHead,
    ArmorChest,
    ArmorUpperArm,
    ArmorLowerArm,
    ArmorHands,
    ArmorHips,
    ArmorKnees,
    ArmorBoots,
    AttachBack,
    AttachLeft,
    AttachRight
}
