using TMPro;
using UnityEngine;

public class AutoUpdateCurrencyUI : MonoBehaviour
{    
    TMP_Text m_Text;

    /// <summary>
    /// Shows the current gold once, then follows onGoldChange until this object is destroyed.
    /// </summary>
    void Start()
    {
        Debug.Log("AutoUpdateCurrencyUI :: Start");
        m_Text = GetComponent<TMP_Text>();
        m_Text.text = GameStatus.playerCharacter.Gold.ToString();
        GameStatus.playerCharacter.onGoldChange += goldChanged;
    }

    void OnDestroy()
    {
        GameStatus.playerCharacter.onGoldChange -= goldChanged;
    }

    private void goldChanged(int gold)
    {
        Debug.Log("AutoUpdateCurrencyUI :: goldChanged");
        m_Text.text = gold.ToString();
    }
}
