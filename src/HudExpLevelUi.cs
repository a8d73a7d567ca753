/*
 * Fills the HUD's level label and experience bar once, in Start, from GameStatus.playerCharacter.
 */
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class HudExpLevelUi : MonoBehaviour
{
    [SerializeField] private Slider ExpSlider;
    [SerializeField] private TextMeshProUGUI LevelText;

    private void Start()
    {
        // The shown level is one above the stored value, so a stored 0 displays as "1".
        LevelText.text = (GameStatus.playerCharacter.Level + 1).ToString();
        var actualExp = GameStatus.playerCharacter.Exp;
        var nextLevelExp = GameStatus.playerCharacter.nextLevelExp;
        // The ratio is total Exp over nextLevelExp. For example, 300 out of 1000 gives 0.3.
        float percentage = (float)actualExp / nextLevelExp;
        setXPBarPercentage(percentage);
    }

    public void setXPBarPercentage(float percentage)
    {
        // Out-of-range ratios are pinned. For example, 1200 out of 1000 gives 1.2, and the bar
        // shows it as full.
        percentage = Mathf.Clamp01(percentage);
        ExpSlider.value = percentage;
    }
}
