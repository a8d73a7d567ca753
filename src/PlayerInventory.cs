/*
 * Holds the player's unequipped items in storedItems and one equipped item per slot field. Every
 * equip method works the same way: if the slot is occupied, the old item is appended to
 * storedItems, and then the new item takes the slot. Armor and attachment slots also raise
 * onUnEquiped with the old item's element names before storing it, and onEquiped after the
 * assignment. The caller must take the new item out of storedItems itself, as InventoryItemUI
 * does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerInventory
{
    /// <summary>
    /// Only the equip methods add to this list; removing items is left to callers.
    /// </summary>
    [SerializeField] public List<BoughtItem> storedItems = new List<BoughtItem>();

    [SerializeField] public BoughtItem mainHandWeapon;
    [SerializeField] public BoughtItem secondHandWeapon;
    [SerializeField] public BoughtItem headArmor;
    [SerializeField] public BoughtItem chestArmor;
    [SerializeField] public BoughtItem upperArmArmor;
    [SerializeField] public BoughtItem lowerArmArmor;
    [SerializeField] public BoughtItem handArmor;
    [SerializeField] public BoughtItem hipsArmor;
    [SerializeField] public BoughtItem kneeArmor;
    [SerializeField] public BoughtItem bootArmor;
    [SerializeField] public BoughtItem attachBack;
    [SerializeField] public BoughtItem attachLeft;
    [SerializeField] public BoughtItem attachRight;

    /// <summary>
    /// Carries one element name per call, raised once for each name of the item being replaced.
    /// </summary>
    public event Action<string> onUnEquiped;
    /// <summary>
    /// Raised with true after each armor or attachment assignment, whether or not a previous item
    /// was replaced.
    /// </summary>
    public event Action<bool> onEquiped;


    /// <summary>
    /// The main-hand weapon raises neither event; the old weapon just goes to storage.
    /// </summary>
    public void equipWeaponMainHand(BoughtItem item)
    {
        if (mainHandWeapon != null)
        {
            storedItems.Add(mainHandWeapon);
        }

        mainHandWeapon = item;
    }

    public void equipArmorHead(BoughtItem item)
    {
        Debug.Log("PlayerInventory :: equipArmorHead");


        // Only the element name is raised here, with no other names. The stored base item must be
        // an ItemArmorHeadSO, or the cast throws.
        if (headArmor != null)
        {
            onUnEquiped?.Invoke(((ItemArmorHeadSO)headArmor.baseItem).elementName);
            storedItems.Add(headArmor);
        }

        headArmor = item;
        onEquiped?.Invoke(true);
    }

    public void equipArmorChest(BoughtItem item)
    {
        Debug.Log("PlayerInventory :: equipArmorChest");

        // Like the head slot, only the single element name is raised. The base item must be an
        // ItemArmorChestSO.
        if (chestArmor != null)
        {
            onUnEquiped?.Invoke(((ItemArmorChestSO)chestArmor.baseItem).elementName);

            storedItems.Add(chestArmor);
        }

        chestArmor = item;
        onEquiped?.Invoke(true);
    }

    public void equipArmorUpperArm(BoughtItem item)
    {
        Debug.Log("PlayerInventory :: equipArmorUpperArm");

        // From this slot on, the main element name is raised first and then each name in
        // otherElementsNames. That list must be non-null, or the foreach throws.
        if (upperArmArmor != null)
        {
            onUnEquiped?.Invoke(((ItemArmorUpperArmSO)upperArmArmor.baseItem).elementName);

            foreach (string element in ((ItemArmorUpperArmSO)upperArmArmor.baseItem).otherElementsNames)
            {
                onUnEquiped?.Invoke(element);
            }

            storedItems.Add(upperArmArmor);
        }

        upperArmArmor = item;

        onEquiped?.Invoke(true);
    }

    public void equipArmorLowerArm(BoughtItem item)
    {
        Debug.Log("PlayerInventory :: equipArmorLowerArm");

        // Same sequence as the upper arm: the base item must be an ItemArmorLowerArmSO.
        if (lowerArmArmor != null)
        {
            onUnEquiped?.Invoke(((ItemArmorLowerArmSO)lowerArmArmor.baseItem).elementName);

            foreach (string element in ((ItemArmorLowerArmSO)lowerArmArmor.baseItem).otherElementsNames)
            {
                onUnEquiped?.Invoke(element);
            }

            storedItems.Add(lowerArmArmor);
        }

        lowerArmArmor = item;
        onEquiped?.Invoke(true);
    }

    public void equipArmorHands(BoughtItem item)
    {
        Debug.Log("PlayerInventory :: equipArmorHands");

        // Same sequence, with the base item cast to ItemArmorHandSO.
        if (handArmor != null)
        {
            onUnEquiped?.Invoke(((ItemArmorHandSO)handArmor.baseItem).elementName);

            foreach (string element in ((ItemArmorHandSO)handArmor.baseItem).otherElementsNames)
            {
                onUnEquiped?.Invoke(element);
            }

            storedItems.Add(handArmor);
        }

        handArmor = item;

        onEquiped?.Invoke(true);
    }

    public void equipArmorHips(BoughtItem item)
    {
        Debug.Log("PlayerInventory :: equipArmorHips");

        // Same sequence, with the base item cast to ItemArmorHipsSO.
        if (hipsArmor != null)
        {
            onUnEquiped?.Invoke(((ItemArmorHipsSO)hipsArmor.baseItem).elementName);

            foreach (string element in ((ItemArmorHipsSO)hipsArmor.baseItem).otherElementsNames)
            {
                onUnEquiped?.Invoke(element);
            }

            storedItems.Add(hipsArmor);
        }

        hipsArmor = item;

        onEquiped?.Invoke(true);
    }

    public void equipArmorKnees(BoughtItem item)
    {
        Debug.Log("PlayerInventory :: equipArmorKnees");

        // Same sequence, with the base item cast to ItemArmorKneeSO.
        if (kneeArmor != null)
        {
            onUnEquiped?.Invoke(((ItemArmorKneeSO)kneeArmor.baseItem).elementName);
            foreach (string element in ((ItemArmorKneeSO)kneeArmor.baseItem).otherElementsNames)
            {
                onUnEquiped?.Invoke(element);
            }

            storedItems.Add(kneeArmor);
        }

        kneeArmor = item;

        onEquiped?.Invoke(true);
    }

    public void equipArmorBoots(BoughtItem item)
    {
        Debug.Log("PlayerInventory :: equipArmorBoots");

        // Same sequence, with the base item cast to ItemArmorBootSO.
        if (bootArmor != null)
        {
            onUnEquiped?.Invoke(((ItemArmorBootSO)bootArmor.baseItem).elementName);
            foreach (string element in ((ItemArmorBootSO)bootArmor.baseItem).otherElementsNames)
            {
                onUnEquiped?.Invoke(element);
            }

            storedItems.Add(bootArmor);
        }

        bootArmor = item;

        onEquiped?.Invoke(true);
    }

    public void equipAttachBack(BoughtItem item)
    {
        Debug.Log("PlayerInventory :: equipAttachBack");

        // The attachment slots follow the armor sequence, with the base item cast to
        // ItemAttachmentBackSO.
        if (attachBack != null)
        {
            onUnEquiped?.Invoke(((ItemAttachmentBackSO)attachBack.baseItem).elementName);
            foreach (string element in ((ItemAttachmentBackSO)attachBack.baseItem).otherElementsNames)
            {
                onUnEquiped?.Invoke(element);
            }

            storedItems.Add(attachBack);
        }

        attachBack = item;

        onEquiped?.Invoke(true);
    }

    public void equipAttachLeft(BoughtItem item)
    {
        Debug.Log("PlayerInventory :: equipAttachLeft");

        // Same sequence, with the base item cast to ItemAttachmentLeftSO.
        if (attachLeft != null)
        {
            onUnEquiped?.Invoke(((ItemAttachmentLeftSO)attachLeft.baseItem).elementName);

            foreach (string element in ((ItemAttachmentLeftSO)attachLeft.baseItem).otherElementsNames)
            {
                onUnEquiped?.Invoke(element);
            }

            storedItems.Add(attachLeft);
        }
        attachLeft = item;

        onEquiped?.Invoke(true);
    }

    public void equipAttachRight(BoughtItem item)
    {
        Debug.Log("PlayerInventory :: equipAttachRight");

        // Same sequence, with the base item cast to ItemAttachmentRightSO; the old item is stored
        // before the new one is assigned.
        if (attachRight != null)
        {
            onUnEquiped?.Invoke(((ItemAttachmentRightSO)attachRight.baseItem).elementName);

            foreach (string element in ((ItemAttachmentRightSO)attachRight.baseItem).otherElementsNames)
            {
                onUnEquiped?.Invoke(element);
            }

            storedItems.Add(attachRight);
        }

        attachRight = item;

        onEquiped?.Invoke(true);
    }



}
