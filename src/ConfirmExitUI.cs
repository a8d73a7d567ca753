/*
 * Wires an exit-confirmation panel's buttons: continuing restores normal time, hides the panel and
 * returns the game to Playing, while going home restores time before heading back to the
 * crossroads.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmExitUI : MonoBehaviour
{
    [SerializeField] private Button ContinueButton;
    [SerializeField] private Button HomeButton;

    void Start()
    {
        Debug.Log("ConfirmExitUI : Start");
        // ContinueButton is optional here; HomeButton must be assigned.
        if(ContinueButton != null)
            ContinueButton.onClick.AddListener(onContinueButton);

        HomeButton.onClick.AddListener(onHomeButton);
    }

    void onContinueButton()
    {
        Time.timeScale = 1f;
        
        gameObject.SetActive(false);
        GameAgent.Instance.stateMachine.ChangeState(GameStateId.Playing);
    }

    void onHomeButton()
    {
        Time.timeScale = 1f;

        GameAgent.Instance.goBackToCrossroads();
    }
}
