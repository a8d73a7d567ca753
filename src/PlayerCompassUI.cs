/*
 * Slides a compass strip sideways after each frame's movement so its offset tracks the horizontal
 * heading of viewDirection.
 */
using UnityEngine;

public class PlayerCompassUI : MonoBehaviour
{
    [SerializeField]
    private Transform viewDirection;
    [SerializeField] 
    private RectTransform compassElement;
    [SerializeField]
    private float compassSize;

    private void LateUpdate()
    {
        float angle = Vector3.SignedAngle(Vector3.ProjectOnPlane(viewDirection.forward, Vector3.up).normalized, Vector3.forward, Vector3.up);
        
        // Facing +x gives -90 degrees, an offset of -compassSize / 2.
        compassElement.anchoredPosition = new Vector3(angle / 180 * compassSize, 0);
    }
}
