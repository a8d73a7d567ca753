/*
 * Switches a light object on or off by its distance from the main camera, checking twice a second
 * rather than every frame; with the default limit of 50, a torch 60 units away is turned off.
 */
using UnityEngine;

public class TorchDistancceShutoff : MonoBehaviour
{
    float slowUpdateTimer;
    float slowUpdateThreshold = 0.5f;

    [SerializeField] GameObject lightEmiter;
    [SerializeField]  float maxVisibleDistance = 50f;

    void Start()
    {
        slowUpdateTimer = slowUpdateThreshold;
    }

    void Update()
    {
        // The countdown is reset after each check, so checks happen about every
        // slowUpdateThreshold seconds.
        slowUpdateTimer -= Time.deltaTime;
        if (slowUpdateTimer <= 0)
        {
            shutOffIfFar();
            slowUpdateTimer = slowUpdateThreshold;
        }
    }

    void shutOffIfFar()
    {
        float distanceFromCamera = (transform.position - Camera.main.transform.position).magnitude;

        if (distanceFromCamera > maxVisibleDistance)
        {
            lightEmiter.SetActive(false);
        }
        else
        {
            lightEmiter.SetActive(true);
        }
    }
}
