/*
 * Shows the main-hand melee weapon's current and next-upgrade damage with the upgrade price, and
 * on click spends gold to raise its upgrade count. OnEnable and each purchase refresh the display;
 * shown damage is base damage times the upgrade count plus one.
 */
using MalbersAnimations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ForgeUI : MonoBehaviour
{
    [Header("Item before")]
    [SerializeField] private Image image;
    [SerializeField] private TMP_Text name;
    [SerializeField] private TMP_Text meleeDamagesValue;
    
    [Header("Item after")]
    [SerializeField] private Image afterImage;
    [SerializeField] private TMP_Text afterName;
    [SerializeField] private TMP_Text afterMeleeDamagesValue;
    
    [Header("Actions")]
    [SerializeField] private TMP_Text forgePrice;
    [SerializeField] private Button forgeButton;

    void Start()
    {
        forgeButton.onClick.AddListener(onForgeButtonClick);
    }

    void OnEnable()
    {
        refreshUpgrade();
    }

    void onForgeButtonClick()
    {
        if (GameStatus.playerCharacter.inventory.mainHandWeapon == null)
            return;

        // The upgrade costs the price shown and needs that much gold.
        int price = upgradePrice(GameStatus.playerCharacter.inventory.mainHandWeapon.upgradeCount);
        // A purchase needs at least the full price; with too little gold nothing changes.
        if (GameStatus.playerCharacter.Gold < price)
            return;
        GameStatus.playerCharacter.Gold -= price;
        GameStatus.playerCharacter.goldChanged();

        // The count rises only after payment; refreshUpgrade then shows the next level and its
        // higher price.
        GameStatus.playerCharacter.inventory.mainHandWeapon.upgradeCount++;
        refreshUpgrade();
    }

    void refreshUpgrade()
    {
        BoughtItem boughtItem = GameStatus.playerCharacter.inventory.mainHandWeapon;

        // Matched by runtime type name prefix; with no weapon or another type, the fields keep
        // their previous contents.
        if (boughtItem != null && boughtItem.baseItem.GetType().ToString().StartsWith("ItemWeaponMelee"))
        {
            float meleeDamages = (boughtItem.baseItem as ItemWeaponMeleeSO).damages;
            image.sprite = boughtItem.baseItem.image;
            name.text = boughtItem.baseItem.name;
            // Example: base 12.5 damage with 2 upgrades shows 37 now and 50 after the next
            // upgrade.
            meleeDamagesValue.text = ((int)(meleeDamages * (boughtItem.upgradeCount + 1))).ToString();
            
            afterImage.sprite = boughtItem.baseItem.image;
            afterName.text = boughtItem.baseItem.name;
            afterMeleeDamagesValue.text = ((int)(meleeDamages * (boughtItem.upgradeCount + 2))).ToString();

            int price = upgradePrice(boughtItem.upgradeCount);
            Debug.Log("ForgeUI :: price = " + price);
            forgePrice.text = price.ToString();
        }
    }

    int upgradePrice(int upgradeCount)
    {
        // Quadratic growth: upgrade counts 0, 1 and 2 cost 2000, 6000 and 18000.
        return 2000 * (1 + 2 * (upgradeCount * upgradeCount));
    }
}
