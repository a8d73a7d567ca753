/*
 * Shows the player's level and the progress toward the next level on a slider. Start subscribes to
 * onExpChange and OnDestroy unsubscribes, and every change redraws both values from
 * playerCharacter.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AutoUpdateExpUI : MonoBehaviour
{    
    [SerializeField] private Slider ExpSlider;
    [SerializeField] private TextMeshProUGUI LevelText;

    void Start()
    {
        Debug.Log("AutoUpdateExpUI :: Start");
        GameStatus.playerCharacter.onExpChange += expChanged;
        updateValues();
    }

    void OnDestroy()
    {
        GameStatus.playerCharacter.onExpChange -= expChanged;
    }

    private void updateValues()
    {
        Debug.Log("AutoUpdateExpUI :: updateValues");
        // The level is shown plus one, so a stored 0 displays as 1.
        LevelText.text = (GameStatus.playerCharacter.Level + 1).ToString();
        int currentExp = GameStatus.playerCharacter.Exp;        
        int sessionLevelNextExp = GameStatus.playerCharacter.nextLevelExp;
        // Example: 30 of 120 exp gives 0.25. The float cast keeps integer division from flooring
        // this to 0.
        float percentage = (float)currentExp / sessionLevelNextExp;
        setXPBarPercentage(percentage);
    }

    private void expChanged(int exp)
    {
        Debug.Log("AutoUpdateExpUI :: expChanged");
        updateValues();
    }

    public void setXPBarPercentage(float percentage)
    {
        percentage = Mathf.Clamp01(percentage);
        ExpSlider.value = percentage;       
    }
}
