/*
 * Displays one item row and serves as the base for store rows. UpdateItemUI draws the image, name
 * and price, then shows only the stat zone that fits the item's runtime type name. It also picks
 * the equipped item to compare against: the main-hand weapon for weapons, or the matching armor
 * slot for armor. Hovering shows the details panel, and also the compare panel when UpdateItemUI
 * has found an item to compare. Start is protected so subclasses can run it before adding their
 * own wiring.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class ItemUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

  /// <summary>
  /// This is null until Start fetches it; subclasses use it to hook their click handlers.
  /// </summary>
  protected Button _button;

  [Header("Item Details")]
  [SerializeField]
  private GameObject details;

  /// <summary>
  /// List builders assign this before the row's Start runs, or before they call UpdateItemUI.
  /// </summary>
  [SerializeField]
  public BoughtItem item;

  [SerializeField]
  private Image[] images;
  [SerializeField]
  private TMP_Text name;
  [SerializeField]
  private TMP_Text price;

  [Header("Compare Details")]
  [SerializeField]
  private bool doesCompare = true;

  [SerializeField]
  private GameObject compare;

  [SerializeField]
  private Image compareImage;
  [SerializeField]
  private TMP_Text compareName;
  /// <summary>
  /// This is set only by UpdateItemUI and stays null until then, so earlier hovers show no compare
  /// panel.
  /// </summary>
  BoughtItem itemToCompare;

  [Header("For melee weapon")]
  [SerializeField]
  private GameObject meleeDamagesZone;
  [SerializeField]
  private TMP_Text meleeDamagesValue;
  [SerializeField]
  private GameObject compareMeleeDamagesZone;
  [SerializeField]
  private TMP_Text compareMeleeDamagesValue;

  [Header("For magic weapon")]
  [SerializeField]
  private GameObject magicDamagesZone;
  [SerializeField]
  private TMP_Text magicDamagesValue;
  [SerializeField]
  private GameObject compareMagicDamagesZone;
  [SerializeField]
  private TMP_Text compareMagicDamagesValue;

  [Header("For armors")]
  [SerializeField]
  private GameObject defenseZone;
  [SerializeField]
  private TMP_Text defenseValue;
  [SerializeField]
  private GameObject compareDefenseZone;
  [SerializeField]
  private TMP_Text compareDefenseValue;

  public void OnPointerEnter(PointerEventData eventData)
  {
    Debug.Log("ItemUI :: OnPointerEnter ");
    Debug.Log("itemToCompare :: " + itemToCompare);
    Debug.Log("doesCompare :: " + doesCompare );

    // Rows with no item ignore hover entirely.
    if (item == null) { return; }

    details.SetActive(true);

    if (itemToCompare != null && doesCompare)
    {
      Debug.Log("ItemUI :: OnPointerEnter :: doesCompare");
      compare?.SetActive(true);
    }
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    Debug.Log("ItemUI :: OnPointerExit ");

    if (item == null) { return; }

    details.SetActive(false);
    if (doesCompare)
      compare.SetActive(false);
  }
  protected void Start()
  {
    Debug.Log("ItemUI :: Start on " + gameObject.name);
    // Details start hidden, so they appear only while the pointer is over the row.
    details.SetActive(false);

    if (doesCompare)
      compare.SetActive(false);

    _button = this.GetComponent<Button>();
    // Instantiate sets the item before Start runs on the next frame, so rows created at runtime
    // are drawn here too.
    if (item != null && item.baseItem != null)
    {
      UpdateItemUI();
    }
  }

  public void UpdateItemUI()
  {
    // Both item and item.baseItem must be set before this method is called.
    Debug.Log("ItemUI :: UpdateItemUI on " + gameObject.name + " for " + this.item.baseItem.id + "(" + item.baseItem.GetType() + ")");
    foreach (var imageItem in images)
    {
      // Every image slot receives the same item sprite.
      imageItem.sprite = item.baseItem.image;
    }
    name.text = item.baseItem.name;
    price.text = item.baseItem.value.ToString();


    // GetType().ToString() returns the type name including any namespace. The check therefore
    // matches any type whose name begins with ItemWeaponMelee, such as ItemWeaponMeleeSO.
    if (item.baseItem.GetType().ToString().StartsWith("ItemWeaponMelee"))
    {
      Debug.Log("ItemUI :: UpdateItemUI :: is ItemWeaponMelee");
      meleeDamagesZone.SetActive(true);
      // Damage is scaled by upgrades plus one: damages 10 with upgradeCount 2 shows 30.
      meleeDamagesValue.text = (((ItemWeaponMeleeSO)item.baseItem).damages * (item.upgradeCount + 1)).ToString();

      // Weapons are compared only with the main-hand weapon, and only when it is the same weapon
      // kind.
      itemToCompare = GameStatus.playerCharacter.inventory.mainHandWeapon;
      if (doesCompare && itemToCompare != null && itemToCompare.baseItem.GetType().ToString().StartsWith("ItemWeaponMelee"))
      {
        compareImage.sprite = itemToCompare.baseItem.image;
        compareName.text = itemToCompare.baseItem.name;
        // The compare stat zone is optional; when it is unassigned, only the compare image and
        // name are filled.
        if (compareMeleeDamagesZone)
        {
          compareMeleeDamagesZone.SetActive(true);
          compareMeleeDamagesValue.text = (((ItemWeaponMeleeSO)itemToCompare.baseItem).damages * (itemToCompare.upgradeCount + 1)).ToString();
        }
      }
      else
      {
        // Nothing comparable is equipped, so hovers show no comparison until a later update finds
        // one.
        itemToCompare = null;
      }
    }
    else
    {
      // Each of the three type blocks either shows its zone or hides it, so a row redrawn for a
      // different item type clears the stats of the previous type.
      meleeDamagesZone.SetActive(false);
      if (compareMeleeDamagesZone)
      {
        compareMeleeDamagesZone.SetActive(false);
      }
    }

    // This check runs independently of the melee one, and can overwrite itemToCompare.
    if (item.baseItem.GetType().ToString().StartsWith("ItemWeaponMagic"))
    {
      Debug.Log("ItemUI :: UpdateItemUI :: is ItemWeaponMagic");
      magicDamagesZone.SetActive(true);
      magicDamagesValue.text = (((ItemWeaponMagicSO)item.baseItem).damages * (item.upgradeCount + 1)).ToString();

      // A magic weapon is compared with the main-hand weapon only when that weapon is also magic.
      itemToCompare = GameStatus.playerCharacter.inventory.mainHandWeapon;
      if (doesCompare && itemToCompare != null && itemToCompare.baseItem.GetType().ToString().StartsWith("ItemWeaponMagic"))
      {
        compareImage.sprite = itemToCompare.baseItem.image;
        compareName.text = itemToCompare.baseItem.name;
        if (compareMagicDamagesZone)
        {
          compareMagicDamagesZone.SetActive(true);
          compareMagicDamagesValue.text = (((ItemWeaponMagicSO)itemToCompare.baseItem).damages * (itemToCompare.upgradeCount + 1)).ToString();
        }
      }
      else
      {
        itemToCompare = null;
      }
    }
    else
    {
      magicDamagesZone.SetActive(false);
      if (compareMagicDamagesZone)
      {
        compareMagicDamagesZone.SetActive(false);
      }
    }

    if (item.baseItem.GetType().ToString().StartsWith("ItemArmor"))
    {
      Debug.Log("ItemUI :: UpdateItemUI :: is ItemArmor");
      defenseZone.SetActive(true);
      // The row's own armor is multiplied by its upgrades, like the compared armor below.
      defenseValue.text = (((ItemArmorSO)item.baseItem).armor * (item.upgradeCount + 1)).ToString();

      // Only the eight armor slots choose a comparison item here.
      switch (item.baseItem.slot)
      {
        case ItemSlot.ArmorHead:
          itemToCompare = GameStatus.playerCharacter.inventory.headArmor;
          break;
        case ItemSlot.ArmorChest:
          itemToCompare = GameStatus.playerCharacter.inventory.chestArmor;
          break;
        case ItemSlot.ArmorUpperArm:
          itemToCompare = GameStatus.playerCharacter.inventory.upperArmArmor;
          break;
        case ItemSlot.ArmorLowerArm:
          itemToCompare = GameStatus.playerCharacter.inventory.lowerArmArmor;
          break;
        case ItemSlot.ArmorHands:
          itemToCompare = GameStatus.playerCharacter.inventory.handArmor;
          break;
        case ItemSlot.ArmorHips:
          itemToCompare = GameStatus.playerCharacter.inventory.hipsArmor;
          break;
        case ItemSlot.ArmorKnees:
          itemToCompare = GameStatus.playerCharacter.inventory.kneeArmor;
          break;
        case ItemSlot.ArmorBoots:
          itemToCompare = GameStatus.playerCharacter.inventory.bootArmor;
          break;
      }

      // Armor comparison has no type check; it relies on the slot holding an ItemArmorSO for the
      // cast below.
      if (doesCompare && itemToCompare != null)
      {
        compareImage.sprite = itemToCompare.baseItem.image;
        compareName.text = itemToCompare.baseItem.name;
        if (compareDefenseZone)
        {
          compareDefenseZone.SetActive(true);
          // Example: an equipped armor of 5 with upgradeCount 1 shows 10.
          compareDefenseValue.text = (((ItemArmorSO)itemToCompare.baseItem).armor * (itemToCompare.upgradeCount + 1)).ToString();
        }
      }
    }
    else
    {
      // Items that are not armor hide both defense zones.
      defenseZone.SetActive(false);
      if (compareDefenseZone)
      {
        compareDefenseZone.SetActive(false);
      }
    }
  }
}
