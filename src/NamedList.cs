using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named group of objects that are shown or hidden together, e.g. one preset or one hair style
/// of PlayerSkin.
/// </summary>
[Serializable]
public class NamedList
{
    public string name;

    public List<GameObject> gameObjects = new List<GameObject>();
}
