/*
 * Shows a gold amount as whole-number text.
 */
using TMPro;
using UnityEngine;

public class PlayerGoldUI : MonoBehaviour
{
    [SerializeField] private TMP_Text goldText = null;

    public void Start() {
    }

    public void UpdateCounter(float amount)
    {
        Debug.Log("PlayerGoldUI :: UpdateCounter with amount = " + amount);
        // The cast truncates toward zero: 12.7 shows as 12 and -0.5 as 0.
        goldText.text = ((int)amount).ToString();
    }
}
