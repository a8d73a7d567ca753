using UnityEngine;

public class TraderUIToggler : MonoBehaviour
{
    [SerializeField] private GameObject traderUI;

    public void interact()
    {
        Debug.Log("TraderUIToggler :: interact ");
        // Toggles the trader UI but always enters the Store state, even when the toggle closes it.
        traderUI.SetActive(!traderUI.activeInHierarchy);
        CrossRoads.Instance.stateMachine.ChangeState(CrossroadsStateId.Store);
    }
}
