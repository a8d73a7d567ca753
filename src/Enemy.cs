/*
 * Passes an enemy's type to every subscriber of a static event when enemyDied is called, so
 * listeners need no reference to the enemy.
 */
using System;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    [SerializeField] public string enemyType;

    public static Action<string> OnEnemyDied;
    public void enemyDied() {
        OnEnemyDied?.Invoke(enemyType);
    }
}
