using UnityEngine;
using UnityEngine.UI;

public class Step0 : Step
{
    [SerializeField] private Button menuButton;

    void Start()
    {
        menuButton.onClick.AddListener(menuButtonClick);
        nextStepButton.gameObject.SetActive(true); // the first step has no input needed so it's always true to go further
    }

    private void menuButtonClick()
    {
        // Leaves the wizard without saving anything.
        Loader.Load(Loader.Scene.MainMenu);
    }
}
