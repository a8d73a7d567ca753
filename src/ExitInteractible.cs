/*
 * Interacting switches the game-wide state machine to the Exit state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitInteractible : MonoBehaviour
{

  public void Interact()
  {
    GameAgent.Instance.stateMachine.ChangeState(GameStateId.Exit);
  }


}
