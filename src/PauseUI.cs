/*
 * Pause panel buttons: continue returns to Playing, settings moves to the Settings state and menu
 * loads the main menu scene, and each first sets the time scale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseUI : MonoBehaviour
{
    [SerializeField] private Button ContinueButton;
    [SerializeField] private Button SettingsButton;
    [SerializeField] private Button MenuButton;


    private void Start()
    {
        Debug.Log("PauseUI : Start");

        ContinueButton.onClick.AddListener(onContinueButton);
        MenuButton.onClick.AddListener(onMenuButton);
        SettingsButton.onClick.AddListener(onSettingsButton);
    }

    private void onSettingsButton()
    {
        Time.timeScale = 1;
        GameAgent.Instance.stateMachine.ChangeState(GameStateId.Settings);
    }

    private void onContinueButton() 
    {
        Time.timeScale = 1;
        GameAgent.Instance.stateMachine.ChangeState(GameStateId.Playing);
    }

    private void onMenuButton()
    {
        // Time.timeScale is global and carries over into the next scene, so it is reset before
        // leaving the paused dungeon.
        Time.timeScale = 1;
        Loader.Load(Loader.Scene.MainMenu);
    }
}
