/// <summary>
/// A mission's Position; Max is the count.
/// </summary>
public enum MissionType
{
    Score,
    Action,
    Item,
    Max
}
