/*
 * Hooks the prepare panel's start button to the agent, which hides the panel, turns off the
 * minimap camera and switches to Playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePrepareUI : MonoBehaviour
{
    [SerializeField] private Button StartButton;


    private void Start()
    {
        Debug.Log("GamePrepareUI : Start");

        StartButton.onClick.AddListener(onStartButton);
    }

    private void onStartButton() 
    {
        GameAgent.Instance.prepareUiStartButton();
    }
}
