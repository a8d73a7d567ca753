/*
 * Scales this enemy's health stat once in Awake by the player's level health multiplier, raising
 * both its maximum and its current value.
 */
using MalbersAnimations;
using MalbersAnimations.Events;
using UnityEngine;

public class AdjustEnemyStats : MonoBehaviour
{
    void Awake()
    {
        Stat health = gameObject.GetComponent<Stats>().Stat_Get(1);

        float healthMult = GameStatus.playerCharacter.actualLevelBaseMobHealthMultiplier;
        Debug.Log("AdjustEnemyStats :: " + gameObject.name + " health mult = " + healthMult);

        float maxHealth = health.maxValue.Value * healthMult;
        health.maxValue.Value = maxHealth;
        // Example: a maximum of 100 with multiplier 1.5 becomes 150, and current health starts
        // full at 150.
        health.Value = maxHealth;
        Debug.Log("AdjustEnemyStats :: " + gameObject.name + " new health = " + health.maxValue.Value);
    }


    void Update()
    {
        
    }
}
