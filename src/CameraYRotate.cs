/*
 * Orbits a Cinemachine camera with the mouse while the right button is held. It also pulls the
 * position composer's camera distance in when something on the collision layers sits between the
 * player and the camera. Update flips the rotating flag when the button changes, rotates while the
 * flag is set, and then runs the clipping check every frame. Pitch is kept in a field so it can be
 * clamped, while yaw lives only in the camera's transform.
 */
using Unity.Cinemachine;
using UnityEngine;

public class CameraYRotate : MonoBehaviour
{
    [Header("Cinemachine Virtual Camera")]
    [SerializeField] private CinemachineCamera virtualCamera;
    [SerializeField] private float minYrotation = 0;

    [Header("Rotation Settings")]
    [SerializeField] private float XrotationSpeed = 200f;
    [SerializeField] private float YrotationSpeed = 200f;
    [SerializeField] private float maxYrotation = 180f;
    [SerializeField] private float startYrotation = 35f;

    [Header("Collision Settings")]
    [SerializeField] private LayerMask collisionLayer;
    [SerializeField] private Transform playerTransform;
    [SerializeField] private float minDistanceFromTarget = 2f;
    [SerializeField] private float maxDistanceFromTarget = 9f;

    private CinemachinePositionComposer transposer;
    private bool isRotating = false;
    private float currentVerticalAngle = 0f;

    private void Start()
    {
        if (virtualCamera == null)
        {
            Debug.LogError("Cinemachine Virtual Camera is not assigned.");
            return;
        }

        transposer = virtualCamera.GetComponent<CinemachinePositionComposer>();
        currentVerticalAngle = startYrotation;
    }

    private void Update()
    {
        // Down and Up are each true only on the frame that button 1 changes, so isRotating holds
        // its value in between.
        if (Input.GetMouseButtonDown(1))
        {
            isRotating = true;
        }
        else if (Input.GetMouseButtonUp(1))
        {
            isRotating = false;
        }

        if (isRotating)
        {
            RotateFollowTarget();
        }

        PreventCameraClipping();
    }

    private void RotateFollowTarget()
    {
        // Get the mouse input
        float horizontalInput = Input.GetAxis("Mouse X");
        float verticalInput = Input.GetAxis("Mouse Y");

        // Calculate the new rotation
        float horizontalRotation = Mathf.Lerp(0, horizontalInput * XrotationSpeed, Time.deltaTime);
        float verticalRotation = Mathf.Lerp(0, verticalInput * YrotationSpeed, Time.deltaTime);

        // Apply the horizontal rotation (Y-axis) by transforming the camera itself
        virtualCamera.transform.Rotate(Vector3.up, horizontalRotation, Space.World);

        // Apply the vertical rotation (X-axis) by adjusting the follow target
        currentVerticalAngle -= verticalRotation;
        currentVerticalAngle = Mathf.Clamp(currentVerticalAngle, minYrotation, maxYrotation); // Limit the vertical rotation

        // Rebuilds the rotation from the clamped pitch, the yaw that Rotate just set, and zero
        // roll. The start angle only reaches the camera on the first rotating frame.
        virtualCamera.transform.localRotation = Quaternion.Euler(
            currentVerticalAngle, // Vertical rotation
            virtualCamera.transform.localEulerAngles.y, // Maintain the Y-axis as is
            0 // Reset Z-axis rotation
        );
    }

    private void PreventCameraClipping()
    {
        Vector3 directionToCam = virtualCamera.transform.position - playerTransform.position;
        float distanceToCam = directionToCam.magnitude;

        if (Physics.Raycast(playerTransform.position, directionToCam.normalized, out RaycastHit hit, distanceToCam, collisionLayer))
        {
            Vector3 directionToHit = playerTransform.position - hit.point;

            // With the default limits of 2 and 9, a hit 1 unit from the player gives 2 and a hit 5
            // units away gives 5. Without a hit, the distance returns to the maximum.
            float newDistance = Mathf.Clamp(directionToHit.magnitude, minDistanceFromTarget, maxDistanceFromTarget);
            transposer.CameraDistance = newDistance;
        }
        else
        {
            transposer.CameraDistance = maxDistanceFromTarget;
        }
    }
}
