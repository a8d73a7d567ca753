/*
 * Loads every ItemSO under Resources/ItemSO on first lookup and retries while none are found.
 * Returns the first match by id, or null.
 */
using System.Linq;
using UnityEngine;

public static class ItemDatabase
{
    private static ItemSO[] allItems;

    public static ItemSO GetItemById(string id)
    {
        if (allItems == null || allItems.Length == 0)
        {
            allItems = Resources.LoadAll<ItemSO>("ItemSO");
        }

        return allItems.FirstOrDefault(item => item.id == id);
    }
}
