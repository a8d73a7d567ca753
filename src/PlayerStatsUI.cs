using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatsUI : MonoBehaviour
{
  [SerializeField]
  private TMP_Text attackValue;
  [SerializeField]
  private TMP_Text defenseValue;

  private void Start()
  {
    // Subscribed in Start and removed in OnDestroy, so the handler does not outlive this object.
    GameStatus.playerCharacter.onStatsChange += statChanged;
    // Called once directly so the values show before the first change event.
    statChanged(true);
  }

  private void OnDestroy()
  {
    GameStatus.playerCharacter.onStatsChange -= statChanged;
  }

  private void statChanged(bool _)
  {
    attackValue.text = GameStatus.playerCharacter.getAttack().ToString();
    defenseValue.text = GameStatus.playerCharacter.getDefense().ToString();
  }
}
