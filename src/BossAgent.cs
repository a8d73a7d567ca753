/*
 * Broadcasts a boss death through a static event; isDead raises it with true for every subscriber.
 */
using System;
using MalbersAnimations;
using MalbersAnimations.Controller.AI;
using UnityEngine;

public class BossAgent : MonoBehaviour
{
    public static event Action<bool> OnBossDied;

    public void isDead()
    {
        Debug.Log("BossAgent : isDead ...");
        OnBossDied?.Invoke(true);
    }
}
