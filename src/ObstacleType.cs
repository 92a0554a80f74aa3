/// <summary>
/// The type column of an Animal row.
/// </summary>
public enum ObstacleType
{
    Normal,
    Animal,
    Gold,
    SpeedUp
}
