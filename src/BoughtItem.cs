/*
 * Pairs an item definition with an upgrade count, which the one-argument constructor leaves at
 * zero.
 */
using UnityEngine;

public class BoughtItem
{
    public ItemSO baseItem;
    public int upgradeCount;

    public BoughtItem(ItemSO baseItem)
    {
        this.baseItem = baseItem;
    }

    public BoughtItem(ItemSO baseItem, int upgradeCount)
    {
        this.baseItem = baseItem;
        this.upgradeCount = upgradeCount;
    }
}
