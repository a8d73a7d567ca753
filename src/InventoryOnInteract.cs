using UnityEngine;

/// <summary>
/// Chest in the crossroads that opens the inventory when the player interacts with it.
/// </summary>
public class InventoryOnInteract : MonoBehaviour
{
    /// <summary>
    /// The Inventory state shows the inventory UI itself when it is entered.
    /// </summary>
    public void Interact()
    {
        Debug.Log("InventoryOnInteract :: Interact");
        CrossRoads.Instance.stateMachine.ChangeState(CrossroadsStateId.Inventory);
    }
}
