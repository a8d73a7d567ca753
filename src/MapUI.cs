/*
 * Map panel back button: restores normal time, clears the agent's pause flag and switches the
 * state machine back to Playing, which closes the map.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapUI : MonoBehaviour
{
    [SerializeField] private Button BackButton;


    private void Start()
    {
        Debug.Log("MapUI : Start");

        BackButton.onClick.AddListener(onBackButton);
    }

    private void onBackButton() 
    {
        Time.timeScale = 1;
        GameAgent.Instance.unPause();
        GameAgent.Instance.stateMachine.ChangeState(GameStateId.Playing);
    }
}
