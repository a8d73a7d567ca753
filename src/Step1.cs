/*
 * Keeps the next-step button visible only while the name field holds text, and puts the cursor in
 * that field when the step starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class Step1 : Step
{
    [SerializeField] private TMPro.TMP_InputField characterNameInputField;

    void Start()
    {
        characterNameInputField.ActivateInputField();
    }

    void Update()
    {
        if (characterNameInputField.text != "")
        {
            nextStepButton.gameObject.SetActive(true);
        }
        else
        {
            nextStepButton.gameObject.SetActive(false);
        }
    }
}
