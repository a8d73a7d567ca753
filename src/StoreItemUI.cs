/*
 * Makes each store row a purchase button. A click equips the row's item in the player's inventory
 * slot that matches the item's slot, then rebuilds the store list and shows the purchase pop-up.
 * It then reports changed stats and returns the crossroads state machine to Normal.
 * StoreObjectsListUI assigns the hidden fields when it creates each row.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreItemUI : ItemUI
{
  [HideInInspector]
  public GameObject itemBoughtUI;
  [HideInInspector]
  public GameObject shopUi;
  [HideInInspector]
  public StoreObjectsListUI listUi;

  void Start()
  {    
    // base.Start fetches _button, so it has to run before the listener is added.
    base.Start();

    _button.onClick.AddListener(OnClick);
  }

  private void OnClick()
  {
    Debug.Log("StoreItemUI :: OnClick");
    var playerInventory = GameStatus.playerCharacter.inventory;
    BoughtItem boughtItem = item;

    switch (item.baseItem.slot)
    {
      case ItemSlot.WeaponMainHand:
        playerInventory.equipWeaponMainHand(boughtItem);
        break;
      case ItemSlot.ArmorHead:
        playerInventory.equipArmorHead(boughtItem);
        break;
      case ItemSlot.ArmorChest:
        playerInventory.equipArmorChest(boughtItem);
        break;
      case ItemSlot.ArmorUpperArm:
        playerInventory.equipArmorUpperArm(boughtItem);
        break;
      case ItemSlot.ArmorLowerArm:
        playerInventory.equipArmorLowerArm(boughtItem);
        break;
      case ItemSlot.ArmorHands:
        playerInventory.equipArmorHands(boughtItem);
        break;
      case ItemSlot.ArmorHips:
        playerInventory.equipArmorHips(boughtItem);
        break;
      case ItemSlot.ArmorKnees:
        playerInventory.equipArmorKnees(boughtItem);
        break;
      case ItemSlot.ArmorBoots:
        playerInventory.equipArmorBoots(boughtItem);
        break;
      case ItemSlot.AttachBack:
        playerInventory.equipAttachBack(boughtItem);
        break;
      case ItemSlot.AttachLeft:
        playerInventory.equipAttachLeft(boughtItem);
        break;
      case ItemSlot.AttachRight:
        playerInventory.equipAttachRight(boughtItem);
        break;
      // A slot with no case here only logs a warning; the rest of the purchase flow still runs.
      default:
        Debug.LogWarning($"Unhandled item slot: {item.baseItem.slot}");
        break;
    }
    // The refresh destroys every store row, this one included. Destroy is deferred to the end of
    // the frame, so the rest of this method still runs.
    listUi.refresh();

    Debug.Log("StoreItemUI :: Item bought, updating " + itemBoughtUI.GetComponent<ItemBoughtUI>());
    // The pop-up is activated before ShowItem because ShowItem starts a coroutine on it.
    itemBoughtUI.SetActive(true);
    itemBoughtUI.GetComponent<ItemBoughtUI>().ShowItem(item.baseItem.image, item.baseItem.name);

    // Notifies the player character after equipping, since its stats depend on the equipped gear.
    GameStatus.playerCharacter.statsChanged();

    CrossRoads.Instance.stateMachine.ChangeState(CrossroadsStateId.Normal);
  }
}
