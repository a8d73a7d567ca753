using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Base for wizard steps: the next button starts hidden and each step decides when to show it.
/// </summary>
public class Step : MonoBehaviour
{
    [SerializeField] protected Button nextStepButton;
    [SerializeField] protected Button wizardStepButton;

    void Start()
    {
        // Null-conditional because a step may have no next button.
        nextStepButton?.gameObject.SetActive(false);
    }

    // Ensure the button that lead to this step remains visible 
    void LateUpdate()
    {
        if (!wizardStepButton.gameObject.activeInHierarchy)
        {
            wizardStepButton.gameObject.SetActive(true);
        }
    }
}
