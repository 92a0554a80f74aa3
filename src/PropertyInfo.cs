/// <summary>
/// A row of an id + "Property" table, fields in column order: level, then value and cost per
/// property. Factors are percent, times are hundredths of a second.
/// </summary>
public class PropertyInfo
{
    public int level;
    public int scoreFactor;
    public int scoreEnhanceCost;
    public int coinFactor;
    public int coinEnhanceCost;
    public int invincibilityTime;
    public int invincibilityEnhanceCost;
    public int attractTime;
    public int attractEnhanceCost;
    public int flyTime;
    public int flyEnhanceCost;
    public int sprintTime;
    public int sprintEnhanceCost;
}
