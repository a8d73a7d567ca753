/*
 * Shows the level the player is reaching, one above the current Level, read once in Start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerLevelUpUI : MonoBehaviour
{
  [SerializeField]
  private TextMeshProUGUI LevelText;

  private void Start()
  {
    LevelText.text = (GameStatus.playerCharacter.Level + 1).ToString();
  }
}
