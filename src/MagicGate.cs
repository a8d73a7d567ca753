using UnityEngine;

public class MagicGate : MonoBehaviour
{
    [SerializeField] private Loader.Scene sceneToLoad;

    [SerializeField] private float delay = 3f; // Time delay in seconds
    /// <summary>
    /// Invoke and CancelInvoke use this name, so it must match OnDelayedAction. Leaving the trigger
    /// cancels every pending call, including ones queued by repeated entries.
    /// </summary>
    private string functionName = "OnDelayedAction"; // The function to be called

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // Invoke the function with the specified delay
            Invoke(functionName, delay);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            CancelInvoke(functionName);
        }
    }


    void OnDelayedAction()
    {
        Loader.Load(sceneToLoad);
    }

}
