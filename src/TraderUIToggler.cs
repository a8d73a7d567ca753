using UnityEngine;

public class TraderUIToggler : MonoBehaviour
{
    [SerializeField] private GameObject traderUI;

    public void interact()
    {
        Debug.Log("TraderUIToggler :: interact ");
        // Toggles the trader UI and enters the Store state when it opens, Normal when it closes.
        traderUI.SetActive(!traderUI.activeInHierarchy);
        CrossRoads.Instance.stateMachine.ChangeState(traderUI.activeInHierarchy ? CrossroadsStateId.Store : CrossroadsStateId.Normal);
    }
}
