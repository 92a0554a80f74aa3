/// <summary>
/// Four page shift kinds, valued 0 to 3 in the order listed.
/// </summary>
public enum PageShiftType
{
    Add,
    AddExclusive,
    CloseNow,
    CloseAll
}
