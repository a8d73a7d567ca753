/*
 * Wires the exit button to return the crossroads state machine to its Normal state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopUI : MonoBehaviour
{
  [SerializeField]
  private Button exitButton;

  private void Start()
  {
    exitButton.onClick.AddListener(onExitButtonClick);
  }

  private void onExitButtonClick()
  {
    CrossRoads.Instance.stateMachine.ChangeState(CrossroadsStateId.Normal);
  }
}
