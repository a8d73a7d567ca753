using UnityEngine;

/// <summary>
/// One-cell steps on the grid. The y component follows world z.
/// </summary>
public static class ContactDirectionInMap
{
    public static Vector2 Forward => new(0, 1);
    public static Vector3 Back => new Vector2(0, -1);
    public static Vector3 Right => new Vector2(1, 0);
    public static Vector3 Left => new Vector2(-1, 0);
}
