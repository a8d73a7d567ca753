/*
 * Runs the character inventory screen. Start shows the player's name, wires the exit button to
 * return the crossroads state machine to Normal, and fills the equipment slot widgets.
 * RefreshCharacterSlots copies each equipped item from the player's inventory into its slot
 * widget, marking it as equipped and giving it this screen and the stored-items list. Refresh
 * redraws both the slots and the list, so callers can refresh everything after an item moves.
 */
using ElriTro.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class InventoryUi : MonoBehaviour
{
  [SerializeField] private Button exitButton;
  [SerializeField] private TMP_Text playerNameTextZone;
  [SerializeField] private TMP_Text detailsTextZone;
  [SerializeField]
  private InventoryObjectsListUI listUi;
  [SerializeField]
  private AudioClip audioClip;
  [SerializeField]
  private float audioClipVolume = 0.5f;
  [SerializeField]
  private InventoryItemUI weaponMainHandSlot;
  [SerializeField]
  private InventoryItemUI weaponOffHandSlot;
  [SerializeField]
  private InventoryItemUI armorHeadSlot;
  [SerializeField]
  private InventoryItemUI armorChestSlot;
  [SerializeField]
  private InventoryItemUI armorUpperArm;
  [SerializeField]
  private InventoryItemUI armorLowerArm;
  [SerializeField]
  private InventoryItemUI armorHands;
  [SerializeField]
  private InventoryItemUI armorHips;
  [SerializeField]
  private InventoryItemUI armorKnee;
  [SerializeField]
  private InventoryItemUI armorBoots;
  [SerializeField]
  private InventoryItemUI attachBack;
  [SerializeField]
  private InventoryItemUI accessoryRight;
  [SerializeField]
  private InventoryItemUI accessoryLeft;
  private void Start()
  {
    playerNameTextZone.text = GameStatus.playerCharacter.Name;
    detailsTextZone.text = "Hero";

    exitButton.onClick.AddListener(onExitButtonClick);

    RefreshCharacterSlots();
  }

  public void actionSound()
  {
    // The sound plays at the main camera's position, so it is heard at the listener whatever the
    // UI's placement. A camera tagged MainCamera must exist.
    AudioHelper.PlayClipAtPointWithMixer(audioClip, Camera.main.transform.position, AudioManager.instance.effectsMixerGroup, audioClipVolume);
  }

  private void onExitButtonClick()
  {
    CrossRoads.Instance.stateMachine.ChangeState(CrossroadsStateId.Normal);
  }

public void RefreshCharacterSlots()
{
  Debug.Log("InventoryUi :: RefreshCharacterSlots ");
  // The inventory is read fresh from GameStatus on every refresh.
  PlayerInventory inventory = GameStatus.playerCharacter.inventory;

  // Assign items to their respective slots if they exist
  if (inventory.mainHandWeapon != null)
    UpdateSlot(weaponMainHandSlot, inventory.mainHandWeapon);

  // A null inventory entry leaves the matching widget untouched.
  if (inventory.headArmor != null)
    UpdateSlot(armorHeadSlot, inventory.headArmor);

  if (inventory.chestArmor != null)
    UpdateSlot(armorChestSlot, inventory.chestArmor);

  if (inventory.upperArmArmor != null)
    UpdateSlot(armorUpperArm, inventory.upperArmArmor);

  if (inventory.lowerArmArmor != null)
    UpdateSlot(armorLowerArm, inventory.lowerArmArmor);

  if (inventory.handArmor != null)
    UpdateSlot(armorHands, inventory.handArmor);

  if (inventory.hipsArmor != null)
    UpdateSlot(armorHips, inventory.hipsArmor);

  if (inventory.kneeArmor != null)
    UpdateSlot(armorKnee, inventory.kneeArmor);

  if (inventory.bootArmor != null)
    UpdateSlot(armorBoots, inventory.bootArmor);

  if (inventory.attachBack != null)
    UpdateSlot(attachBack, inventory.attachBack);

  // The left attachment goes to accessoryLeft and the right one to accessoryRight, independent of
  // the order the fields are declared in.
  if (inventory.attachLeft != null)
    UpdateSlot(accessoryLeft, inventory.attachLeft);

  if (inventory.attachRight != null)
    UpdateSlot(accessoryRight, inventory.attachRight);


  // Helper function to update slot UI
  void UpdateSlot(InventoryItemUI slotUI, BoughtItem item)
  {
    slotUI.item = item;
    slotUI.inventoryUi = this;
    // isEquiped is true here, unlike the stored-item rows, which InventoryObjectsListUI builds
    // with false.
    slotUI.isEquiped = true;
    // Slots receive the list from this screen's own field, so a slot row can reach the stored list
    // directly.
    slotUI.listUi = listUi;
    slotUI.UpdateItemUI();
  }
}

/// <summary>
/// Slots are redrawn first, then the stored-items list is rebuilt from scratch.
/// </summary>
internal void Refresh()
  {
    RefreshCharacterSlots();
    listUi.refresh();
  }
}
