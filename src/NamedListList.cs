using System;
using System.Collections.Generic;

/// <summary>
/// A named group of NamedLists, e.g. the heads of one PlayerSkin preset, each head being one
/// NamedList.
/// </summary>
[Serializable]
public class NamedListList
{
    public string name;

    public List<NamedList> lists = new List<NamedList>();
}
