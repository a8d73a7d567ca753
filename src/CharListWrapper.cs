/*
 * Wraps a character list in one serializable object for saving.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharListWrapper
{
    public List<Character> characters;
}
