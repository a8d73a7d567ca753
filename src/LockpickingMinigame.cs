/*
 * Runs a lockpicking minigame. Start picks a hidden target angle in the ±45° range, mouse Y tilts
 * the pick within that range, and holding Space turns the cylinder only while the pick is within
 * successAngleRange of the target. Pressing Space with the pick too far off nudges the cylinder 5°
 * and blocks it, and starts a 0.5 s timer that fails the game if Space is still held when it ends.
 * Once the cylinder reaches successRotation the game succeeds; either ending stops input, shows a
 * message and, half a second later, raises the static OnMinigameResult.
 */
using System;
using System.Collections;
using UnityEngine;

public class LockpickingMinigame : MonoBehaviour
{
    private bool isMinigameActive = true;

    [Header("Lockpick")]
    [SerializeField] private Transform lockpick;
    private float lockpickMaxAngle = 45f;
    private float lockpickSensitivity = 1f;
    private float currentInclination = 0f;
    
    [Header("Lock")]
    [SerializeField] private Transform lockCylinder;
    [SerializeField] private float rotationSpeed = 100f;
    [SerializeField] private float successAngleRange = 5f;
    private bool isTurning = false;
    private bool isSuccessful = false;
    private float targetInclination;
    private bool isBlockedRotation = false;
    private Coroutine failureCoroutine;
    
    [Header("Success")]
    [SerializeField] private float successRotation = 90f;
    [SerializeField] private GameObject successMessage;
    
    [Header("Failure")]
    [SerializeField] private GameObject failureMessage;

    public static event Action<bool> OnMinigameResult;

    private void Start()
    {
        // The float overload of Random.Range includes both ends, so the target can sit exactly at
        // ±45, which the clamped pick can still reach.
        targetInclination = UnityEngine.Random.Range(-lockpickMaxAngle, lockpickMaxAngle);
    }

    private void Update()
    {
        if (!isMinigameActive) return;

        HandleLockpickMovement();
        HandleLockTurning();
    }

    private void HandleLockpickMovement()
    {
        float mouseY = Input.GetAxis("Mouse Y");

        // Moving the mouse up tilts the pick toward negative angles; for example, at 10° a Mouse Y
        // of 3 gives 7°, and the clamp then keeps the result within ±45.
        currentInclination -= mouseY * lockpickSensitivity;
        currentInclination = Mathf.Clamp(currentInclination, -lockpickMaxAngle, lockpickMaxAngle);

        lockpick.localRotation = Quaternion.Euler(0, 0, currentInclination);
    }

    private void HandleLockTurning()
    {
        if (Input.GetKey(KeyCode.Space))
        {
            // The blocked test runs only on the first held frame; if the pick drifts out of range
            // later while Space is held, the cylinder just stops turning rather than blocking.
            if (!isTurning)
            {
                isTurning = true;

                // Example: with a target of 12, a pick at 20 leaves a gap of 8, more than 5, so
                // the lock blocks; a pick at 15 leaves 3, so it turns.
                if (Mathf.Abs(currentInclination - targetInclination) > successAngleRange)
                {
                    isBlockedRotation = true;
                    lockCylinder.Rotate(Vector3.forward, 5);
                    Debug.Log("Lock blocked! Release the spacebar!");
                    
                    if (failureCoroutine == null)
                    {
                        failureCoroutine = StartCoroutine(FailureTimer());
                    }
                }
            }

            if (!isBlockedRotation && Mathf.Abs(currentInclination - targetInclination) <= successAngleRange)
            {
                // At the default 100°/s the cylinder needs about 0.9 s of game time to reach the
                // default 90°.
                lockCylinder.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime);
                
                // localEulerAngles.z is wrapped into the 0–360 range, so this compares the wrapped
                // angle.
                if (lockCylinder.localEulerAngles.z >= successRotation)
                {
                    isSuccessful = true;
                    Debug.Log("Lock successfully picked!");
                    EndMinigame(true);
                }

                if (failureCoroutine != null)
                {
                    StopCoroutine(failureCoroutine);
                    failureCoroutine = null;
                }
            }
        }

        if (Input.GetKeyUp(KeyCode.Space))
        {
            isTurning = false;
            
            if (isBlockedRotation)
            {
                // Undoes the 5° nudge made when the block started.
                lockCylinder.Rotate(Vector3.forward, -5);
                isBlockedRotation = false;
            }

            if (failureCoroutine != null)
            {
                StopCoroutine(failureCoroutine);
                failureCoroutine = null;
                Debug.Log("Spacebar released in time, avoiding failure!");
            }
        }
    }

    private IEnumerator FailureTimer()
    {
        // WaitForSeconds uses scaled time, so this window stretches or halts if Time.timeScale
        // changes.
        yield return new WaitForSeconds(0.5f);
        
        if (Input.GetKey(KeyCode.Space))
        {
            Debug.Log("Failed the minigame!");
            EndMinigame(false);
        }

        failureCoroutine = null;
    }

    private void EndMinigame(bool success)
    {
        isMinigameActive = false;
        
        if (!success)
        {
            if (failureMessage != null)
            {
                lockCylinder.gameObject.SetActive(false);
                failureMessage.SetActive(true);
            }
        }
        else
        {
            if (successMessage != null)
            {
                successMessage.SetActive(true);
            }
        }

        // The result is raised 0.5 s later, after the success or failure message has been shown.
        StartCoroutine(returnResult(success));
    }

    private IEnumerator returnResult(bool success) {
        yield return new WaitForSeconds(0.5f);
        OnMinigameResult?.Invoke(success);
    }
}
