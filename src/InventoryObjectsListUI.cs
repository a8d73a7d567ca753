/*
 * Shows the player's stored inventory items by cloning a template row for each one under the list
 * container. refresh first destroys the earlier rows and then rebuilds them, so repeated calls do
 * not stack duplicates. Each row is marked as not equipped and is wired to the inventory screen
 * and a list component, so it can call back into them.
 */
using UnityEngine;

public class InventoryObjectsListUI : MonoBehaviour
{
  [SerializeField]
  private GameObject inventoryUI;
  [SerializeField]
  private GameObject inventoryObjectList;
  [SerializeField]
  private GameObject inventoryObjectTemplate;

  void Start()
  {
    refresh();
  }

  private void populateList()
  {
    Debug.Log("InventoryObjectsListUI :: populateList :: " + GameStatus.playerCharacter.inventory.storedItems.Count + " items in player inventory storage.");

    foreach (var boughtItem in GameStatus.playerCharacter.inventory.storedItems)
    {
      Debug.Log("InventoryObjectsListUI :: populateList :: Populating " + boughtItem.baseItem.id);

      GameObject obj = Instantiate(inventoryObjectTemplate, inventoryObjectList.transform);
      // Clones are activated explicitly because after the first build the template they are copied
      // from is inactive.
      obj.SetActive(true);
      InventoryItemUI objUi = obj.GetComponent<InventoryItemUI>();
      objUi.item = boughtItem;
      objUi.inventoryUi = inventoryUI.GetComponent<InventoryUi>();
      objUi.isEquiped = false;
      objUi.listUi = inventoryObjectList.GetComponent<InventoryObjectsListUI>();
      objUi.UpdateItemUI();
    }
    // The template is hidden only after cloning, so it never shows as a row of its own.
    inventoryObjectTemplate.SetActive(false);
  }

  private void emptyList()
  {
    Debug.Log("InventoryObjectsListUI :: emptyList");

    // GetComponentsInChildren skips inactive objects, so the hidden template is not returned. The
    // check below protects it on the first call, while it is still active.
    foreach (var inventoryItemUI in inventoryObjectList.GetComponentsInChildren<InventoryItemUI>())
    {
      if (inventoryItemUI.gameObject != inventoryObjectTemplate)
      {
        Destroy(inventoryItemUI.gameObject);
      }
    }
  }

  public void refresh()
  {
    Debug.Log("InventoryObjectsListUI :: refresh");
    emptyList();
    populateList();
  }
}
