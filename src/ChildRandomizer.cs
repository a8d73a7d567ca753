/*
 * On Awake, keeps one randomly chosen child and destroys every other child, logging a warning when
 * there are none.
 */
using UnityEngine;

public class ChildRandomizer : MonoBehaviour
{
    void Awake()
    {
        int childCount = transform.childCount;
        if (childCount == 0)
        {
            Debug.LogWarning("No children found to enable.");
            return;
        }

        // Disable all children first
        for (int i = 0; i < childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        // Enable a random child
        int randomIndex = Random.Range(0, childCount);
        transform.GetChild(randomIndex).gameObject.SetActive(true);

        // Destroy takes effect only at the end of the frame, so GetChild indices stay valid while
        // this loop runs.
        for (int i = 0; i < childCount; i++)
        {
            // The only child still active here is the one enabled just above.
            if (!transform.GetChild(i).gameObject.activeInHierarchy)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
