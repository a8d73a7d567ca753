/*
 * Subclasses call puzzleSolved to raise the shared static OnPuzzleSolved event.
 */
using System;
using UnityEngine;

public class Puzzle : MonoBehaviour
{

  public static event Action<Boolean> OnPuzzleSolved;
  protected void puzzleSolved()
  {
    Puzzle.OnPuzzleSolved?.Invoke(true);
  }
}
