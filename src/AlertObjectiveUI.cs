/*
 * Holds the texts for a completed objective and its experience and gold rewards.
 */
using TMPro;
using UnityEngine;

public class AlertObjectiveUI : MonoBehaviour
{
    [SerializeField] public TMP_Text completedObjectiveText;
    [SerializeField] public TMP_Text rewardExp, rewardGold;
}
