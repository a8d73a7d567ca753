using UnityEngine;

public class PlayerCrossroadsAgent : MonoBehaviour
{
    [Header("Interactions")]
    [SerializeField] private float maxInteractDistance = 1.2f;
    [SerializeField] private float interactPosition = 0.5f;
    [SerializeField] private LayerMask interactLayerMask; // Assign the desired layer(s) in the Inspector


    public void Update()
    {
        // Interaction is only read in the Normal state, so the pause, inventory and store screens
        // ignore it.
        if(CrossRoads.Instance.stateMachine.currentState == CrossroadsStateId.Normal)
        {
            if (CrossRoads.Instance._input.interact)
            {
                Debug.Log("PlayerCrossroadsAgent :: OnInteractAction ");
                // Every press is used up here, whatever the ray hits, and before any handler runs,
                // so one press triggers it once rather than every frame.
                CrossRoads.Instance._input.interact = false;

                #region Interact with TRADER / CHEST

                // Get player position and direction
                Vector3 playerPosition = transform.position + transform.up * interactPosition; // player position and offset
                // The ray starts interactPosition up from the pivot and reaches
                // maxInteractDistance forward. OnDrawGizmos draws the same segment.
                Vector3 playerDirection = transform.forward;  // player direction

                // Perform raycast
                // Shoot a raycast from the player's position forward
                if (Physics.Raycast(playerPosition,playerDirection, out RaycastHit hit,maxInteractDistance,interactLayerMask)) 
                {
                    if (hit.transform.TryGetComponent(out TraderUIToggler trader))
                    {
                        Debug.Log("PlayerCrossroadsAgent :: OnInteractAction :: isTrader");
                        trader.interact();
                    }
                    // This is checked separately from the trader, so an object with both
                    // components gets both interactions.
                    if (hit.transform.TryGetComponent(out InventoryOnInteract chest))
                    {
                        Debug.Log("PlayerCrossroadsAgent :: OnInteractAction :: isChest");
                        chest.Interact();
                    }

                }
                else
                {
                    Debug.Log("-");
                }

                #endregion
            }

        }

    }
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;

        // Draw the ray used for the raycast
        Gizmos.DrawLine(transform.position+ transform.up* interactPosition, transform.position + transform.up* interactPosition + transform.forward * maxInteractDistance);
    }
}
