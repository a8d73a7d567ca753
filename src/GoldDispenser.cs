/*
 * goldDispensed raises the static OnGoldDispensed event with the given amount.
 */
using System;
using UnityEngine;

public class GoldDispenser : MonoBehaviour
{
  public static Action<int> OnGoldDispensed;

  public void goldDispensed(int amount)
  {
    OnGoldDispensed?.Invoke(amount);
  }
}
