using System.Collections.Generic;

/// <summary>
/// An Animal row. DBMgr reads fields by position: id and the six ints are the table's columns,
/// the *EnhanceLv come from PlayerPrefs, property from the id + "Property" table, which also sets
/// the max*Lv (the level whose cost is 0).
/// </summary>
public class ObstacleInfo
{
    public string id;
    public int type;
    public int level;
    public int speed;
    public int collisionNum;
    public int canTurn;
    public int canJump;

    public int scoreEnhanceLv;
    public int coinEnhanceLv;
    public int invincibilityEnhanceLv;
    public int attractEnhanceLv;
    public int flyEnhanceLv;
    public int sprintEnhanceLv;

    public Dictionary<int, PropertyInfo> property;

    public int maxScoreLv;
    public int maxCoinLv;
    public int maxInvincibilityLv;
    public int maxAttractLv;
    public int maxFlyLv;
    public int maxSprintLv;
}
