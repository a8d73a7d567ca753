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
    // Subscribed in Start and never removed, so the handler can outlive this object.
    GameStatus.playerCharacter.onStatsChange += statChanged;
    // Called once directly so the values show before the first change event.
    statChanged(true);
  }

  private void statChanged(bool _)
  {
    attackValue.text = GameStatus.playerCharacter.getAttack().ToString();
    defenseValue.text = GameStatus.playerCharacter.getDefense().ToString();
  }
}
