/*
 * Handles a click on one inventory list entry. If the entry is not already equipped, the click
 * moves the item from storage to its slot and updates the player's stats. In either case it then
 * refreshes the character slots and the list.
 */
using UnityEngine;

public class InventoryItemUI : ItemUI
{
    [HideInInspector] public InventoryUi inventoryUi;
    [HideInInspector] public InventoryObjectsListUI listUi;
    [HideInInspector] public bool isEquiped = false;

    void Start()
    {
        base.Start();
        _button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        Debug.Log("InventoryItemUI :: OnClick");
        Debug.Log($"InventoryItemUI :: OnClick :: inventoryUi = {inventoryUi}");
        Debug.Log($"InventoryItemUI :: OnClick :: listUi = {listUi}");
        this.inventoryUi.actionSound();

        // Clicking an entry that is already equipped changes nothing but still refreshes both
        // views.
        if (this.isEquiped == false)
        {
            EquipItem(item.baseItem.slot);
        }

        this.inventoryUi.RefreshCharacterSlots();
        this.listUi.refresh();
    }

    private void EquipItem(ItemSlot slot)
    {
        // The item leaves storage before the equip call. The equip methods only put the replaced
        // item back into storage and never remove the incoming one.
        removeFromPlayerStorage();

        // The slot comes from the base ItemSO slot field, which the armor asset types fill in
        // their OnEnable.
        switch (slot)
        {
            case ItemSlot.WeaponMainHand:
                GameStatus.playerCharacter.inventory.equipWeaponMainHand(item);
                break;

            case ItemSlot.ArmorHead:
                GameStatus.playerCharacter.inventory.equipArmorHead(item);
                break;

            case ItemSlot.ArmorChest:
                GameStatus.playerCharacter.inventory.equipArmorChest(item);
                break;

            case ItemSlot.ArmorUpperArm:
                GameStatus.playerCharacter.inventory.equipArmorUpperArm(item);
                break;

            case ItemSlot.ArmorLowerArm:
                GameStatus.playerCharacter.inventory.equipArmorLowerArm(item);
                break;

            case ItemSlot.ArmorHands:
                GameStatus.playerCharacter.inventory.equipArmorHands(item);
                break;

            case ItemSlot.ArmorHips:
                GameStatus.playerCharacter.inventory.equipArmorHips(item);
                break;

            case ItemSlot.ArmorKnees:
                GameStatus.playerCharacter.inventory.equipArmorKnees(item);
                break;

            case ItemSlot.ArmorBoots:
                GameStatus.playerCharacter.inventory.equipArmorBoots(item);
                break;

            case ItemSlot.AttachBack:
                GameStatus.playerCharacter.inventory.equipAttachBack(item);
                break;

            case ItemSlot.AttachLeft:
                GameStatus.playerCharacter.inventory.equipAttachLeft(item);
                break;

            case ItemSlot.AttachRight:
                GameStatus.playerCharacter.inventory.equipAttachRight(item);
                break;

            default:
                Debug.LogWarning($"Unhandled item slot: {slot}");
                break;
        }

        // Stats are recomputed after every attempt, including one that hit an unhandled slot.
        GameStatus.playerCharacter.statsChanged();
    }

    private void removeFromPlayerStorage()
    {
        // The match is on baseItem.id, so the first stored copy of the same base item is removed,
        // even if it is a different entry from this one.
        foreach (var theItem in GameStatus.playerCharacter.inventory.storedItems)
        {
            if (this.item.baseItem.id == theItem.baseItem.id)
            {
                GameStatus.playerCharacter.inventory.storedItems.Remove(theItem);
                // Returning at once matters, because the loop would throw if it went on
                // enumerating the list just changed.
                return;
            }
        }

    }
}
