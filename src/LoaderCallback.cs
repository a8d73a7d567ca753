/*
 * Waits in the Loading scene until more than minTime seconds have passed, then asks Loader once to
 * load the stored target.
 */
using UnityEngine;

public class LoaderCallback : MonoBehaviour
{
    private float minTime = 1;
    private float timer;
    private bool isFirstUpdate = true;

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer > minTime && isFirstUpdate)
        {
            isFirstUpdate = false;
            Loader.LoaderCallback();
        }       
    }
}
