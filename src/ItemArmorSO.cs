/*
 * Armor asset data: one element name, an armor value and further element names.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemArmorSO : ItemSO
{

    [SerializeField] public string elementName;

    public float armor;

    [SerializeField] public List<string> otherElementsNames;
}
