/*
 * Every half second, activates managedObject when the main camera is within maxEnabledDistance of
 * this object, and deactivates it when the camera is farther away.
 */
using UnityEngine;

public class EnableWhenNearPlayer : MonoBehaviour
{
    private Transform mainCamTransform;
    [SerializeField] private float maxEnabledDistance = 50f;
    [SerializeField] private GameObject managedObject;
    private float slowUpdateTimer;
    private float slowUpdateThreshold = 0.5f;

	void Start ()
	{
		mainCamTransform = Camera.main.transform;
	}

    private void Update()
    {
        // The timer starts at 0, so the first check runs on the first frame.
        slowUpdateTimer -= Time.deltaTime;
        if(slowUpdateTimer <= 0)
        {
            shutOffIfFar();
            slowUpdateTimer = slowUpdateThreshold;
        }
    }

    private void shutOffIfFar()
    {
        if((mainCamTransform.position - transform.position).magnitude > maxEnabledDistance)
        {
            // managedObject must not hold this component, or deactivating it would stop Update for
            // good.
            managedObject.SetActive(false);
        } else
        {
            managedObject.SetActive(true);
        }
    }
}
