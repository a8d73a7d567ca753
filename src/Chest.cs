/*
 * Start randomly shows either the locked zone or the unlocked zone, and chestOpened raises the
 * static OnChestOpened event.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Chest : MonoBehaviour
{
  [SerializeField]
  private GameObject lockedZone;

  [SerializeField]
  private GameObject unlockedZone;

  // MARK: lifecycle

  public void Start()
  {
    if (lockedZone == null) { return; }
    // Random.Range(0, 101) yields 0 to 100, so with percentChance 20 the values 0 to 20 (21 of
    // 101) keep the locked zone.
    if (UnityEngine.Random.Range(0, 101) <= percentChance)
    {
      unlockedZone.SetActive(false);
    }
    else
    {
      lockedZone.SetActive(false);
    }
  }
  public void chestTryLock()
  {
  }

  public static Action OnChestOpened;
  public void chestOpened()
  {
    OnChestOpened?.Invoke();
  }

  [SerializeField]
  private int percentChance = 20;
}
