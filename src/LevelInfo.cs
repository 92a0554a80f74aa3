using UnityEngine;

/// <summary>
/// One cell of a level table: obstacle prefab index and its place (x lane, y height, z distance).
/// </summary>
public class LevelInfo
{
    public int index;
    public Vector3 localPos;
}
