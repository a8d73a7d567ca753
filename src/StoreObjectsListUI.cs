/*
 * Builds the store rows from the storeObjects catalog, cloning the template once per entry and
 * wrapping each ItemSO in a new BoughtItem. refresh destroys the earlier rows first, so the full
 * catalog reappears after each purchase. Each row receives this list, the store UI and the
 * purchase pop-up, so its click handler can reach them.
 */
using UnityEngine;

public class StoreObjectsListUI : MonoBehaviour
{

  [SerializeField]
  private GameObject storeUI;

  [SerializeField]
  private GameObject itemBoughtUI;

  [SerializeField]
  private GameObject storeObjectList;

  [SerializeField]
  private GameObject storeObjectTemplate;

  [SerializeField]
  private ItemSO[] storeObjects;



  // Start is called before the first frame update
  void Start()
  {
    refresh();
  }


  private void populateList()
  {
    foreach (var storeObject in storeObjects)
    {
      GameObject obj = Instantiate(storeObjectTemplate, storeObjectList.transform);
      // Clones are activated explicitly because the template becomes inactive after the first
      // build.
      obj.SetActive(true);
      // The item is set before the clone's Start runs, and Start is where the row is drawn.
      obj.GetComponent<StoreItemUI>().item = new BoughtItem(storeObject);
      obj.GetComponent<StoreItemUI>().listUi = this;
      obj.GetComponent<StoreItemUI>().shopUi = storeUI;
      obj.GetComponent<StoreItemUI>().itemBoughtUI = itemBoughtUI;
    }
    storeObjectTemplate.SetActive(false);
  }

  private void emptyList()
  {
    // Inactive children are skipped, so the hidden template is not returned; the check below
    // covers the first call, while the template is still active.
    foreach (var item in storeObjectList.GetComponentsInChildren<StoreItemUI>())
    {
      if (item.gameObject != storeObjectTemplate)
      {
        Destroy(item.gameObject);
      }
    }
  }

  public void refresh()
  {
    emptyList();
    populateList();
  }

}
