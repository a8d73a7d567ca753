/*
 * Unit grid steps toward the four neighbouring cells, as x and y offsets.
 */
using UnityEngine;

public static class ContactDirectionInMap
{
    public static Vector2 Forward => new(0, 1);
    public static Vector2 Back => new(0, -1);
    public static Vector2 Right => new(1, 0);
    public static Vector2 Left => new(-1, 0);
}
