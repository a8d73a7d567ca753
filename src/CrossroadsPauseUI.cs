/*
 * Wires the four pause-menu buttons to their handlers in Start. Save writes the characters to the
 * cloud. Exit saves and then quits. Main menu and settings leave the pause screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class CrossroadsPauseUI : MonoBehaviour
{
    [SerializeField] private Button ExitButton;
    [SerializeField] private Button MainMenuButton;
    [SerializeField] private Button SettingsButton;
    [SerializeField] private Button SaveButton;

    private void Start()
    {
        Debug.Log("CrossroadsPauseUI : Start");
        MainMenuButton.onClick.AddListener(onMainMenuButton);
        ExitButton.onClick.AddListener(onExitButton);
        SaveButton.onClick.AddListener(onSaveButton);
        SettingsButton.onClick.AddListener(onSettingsButton);
    }

    private void onSaveButton()
    {
        GameStatus.SaveCharactersToCloud();
    }

    private void onMainMenuButton()
    {
        // The time scale is global and stays as set across scene loads, so it goes back to normal
        // speed before the main menu loads.
        Time.timeScale = 1f;
        Loader.Load(Loader.Scene.MainMenu);
    }

    private void onExitButton()
    {
        Time.timeScale = 1f;
        GameStatus.SaveCharactersToCloud();
        Application.Quit();
    }

    public void onSettingsButton()
    {
        Time.timeScale = 1f;
        CrossRoads.Instance.stateMachine.ChangeState(CrossroadsStateId.Settings);
    }
}
