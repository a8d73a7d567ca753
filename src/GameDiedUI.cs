/*
 * Wires the death panel's home button in Start to the agent, which hides the panel and loads the
 * crossroads scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameDiedUI : MonoBehaviour
{
    [SerializeField] private Button HomeButton;


    private void Start()
    {
        Debug.Log("GameDiedUI : Start");

        HomeButton.onClick.AddListener(onHomeButton);
    }

    private void onHomeButton() 
    {
        GameAgent.Instance.diedUiHomeButton();
    }
}
