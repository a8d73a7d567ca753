/*
 * Weapon asset data: a damage value and whether both hands are needed.
 */
using UnityEngine;

public class ItemWeaponSO : ItemSO
{

    public float damages;

    public bool isTwoHanded;
}
