using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class AlertLootUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI lootGoldText;
    [SerializeField] private TextMeshProUGUI lootExpText;
    [SerializeField] private GameObject killedBossZone;

    // Start is called before the first frame update
    void Start()
    {
        // These values are read only once in Start. If the object is reactivated, Start does not
        // run again, so the numbers can be stale.
        lootGoldText.text = GameStatus.hasGainGold.ToString();
        lootExpText.text = GameStatus.hasGainExp.ToString();
        killedBossZone.SetActive(GameStatus.hasKilledBoss);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
