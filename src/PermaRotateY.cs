/*
 * Turns its object about the Y axis each physics step.
 */
using UnityEngine;

public class PermaRotateY : MonoBehaviour
{
    public float rotationSpeed = 50f;  // Degrees per second

    void FixedUpdate()
    {
        transform.Rotate(0, rotationSpeed * Time.deltaTime, 0);
    }
}
