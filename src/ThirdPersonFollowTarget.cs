using UnityEngine;

/// <summary>
/// Target the camera follows. While enabled it turns with the mouse: "Mouse X" turns it about the
/// world up axis and "Mouse Y" tilts it, within minPitch..maxPitch. setMouseLook enables it.
/// </summary>
public class ThirdPersonFollowTarget : MonoBehaviour
{
    [Header("Rotation Settings")]
    [SerializeField] private float horizontalSpeed = 2f;
    [SerializeField] private float verticalSpeed = 2f;
    [SerializeField] private float minPitch = -30f;
    [SerializeField] private float maxPitch = 70f;

    private float yaw;
    private float pitch;

    void Start()
    {
        // Starts from the rotation set in the scene; pitches above 180 are read as negative ones.
        Vector3 angles = transform.eulerAngles;
        yaw = angles.y;
        pitch = angles.x > 180f ? angles.x - 360f : angles.x;
    }

    void Update()
    {
        // The axes are the mouse movement of this frame, so the turn is in degrees per axis unit.
        yaw += Input.GetAxis("Mouse X") * horizontalSpeed;
        pitch -= Input.GetAxis("Mouse Y") * verticalSpeed;
        pitch = Mathf.Clamp(pitch, minPitch, maxPitch);

        transform.rotation = Quaternion.Euler(pitch, yaw, 0);
    }
}
