/// <summary>
/// Gold and Fish are the same item; the others are ItemCtList slots value - 1.
/// </summary>
public enum GameItem
{
    Gold = 0,
    Fish = 0,
    Invincible,
    Magnet,
    Fly,
    Sprint
}
