using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens the lockpicking scene on top of the current one when interacted with. On success it runs
/// onSuccess and raises OnLockpickingSuccess.
/// </summary>
public class LockedWithMinigame : MonoBehaviour
{
    [SerializeField] private UnityEvent onSuccess;

    private string lockpickingSceneName = "LockpickingMinigame";
    private bool isMinigameActive = false;

    public static event Action<bool> OnLockpickingSuccess;

    public void Interact()
    {
        StartLockpickingMinigame();
    }

    private void StartLockpickingMinigame()
    {
        // Start the Lockpicking Minigame in a new scene (additive loading)
        if (!isMinigameActive) {
            // The flag stops a second interaction from loading the scene again. The player is
            // frozen and the cursor freed for the minigame.
            GameAgent.Instance.setMouseLook(false);
            GameAgent.Instance.allowPlayerMovement(false);

            isMinigameActive = true;
            SceneManager.LoadScene(lockpickingSceneName, LoadSceneMode.Additive); // Load minigame in addition
            // Subscribed for each attempt and removed at the end of the handler, so each result is
            // handled once.
            LockpickingMinigame.OnMinigameResult += HandleMinigameResult; // Listen for the result of the minigame
        }
    }

    private void HandleMinigameResult(bool success)
    {
        // Movement and mouse look come back whether the pick succeeded or failed.
        GameAgent.Instance.setMouseLook(true);
        GameAgent.Instance.allowPlayerMovement(true);

        // Unload the lockpicking minigame scene
        SceneManager.UnloadSceneAsync(lockpickingSceneName);
        isMinigameActive = false;

        if (success)
        {
            Debug.Log("LockedWithMinigame :: Success");
            onSuccess?.Invoke();
            // Static, so listeners hear a success from every locked object, always with true.
            OnLockpickingSuccess?.Invoke(true);
        }
        else
        {
            Debug.Log("LockedWithMinigame :: Fail");
        }

        // Unsubscribe from the event to avoid memory leaks
        LockpickingMinigame.OnMinigameResult -= HandleMinigameResult;
    }
}
