/// <summary>
/// One per page prefab: UiMgr loads "Prefabs/Pages/" + name.
/// </summary>
public enum PageTypes
{
    None = 0,
    CatchNum,
    Start,
    SignIn,
    Revive,
    Missions,
    Result,
    InGame,
    AddCatch,
    Store,
    Setup,
    Tutorial,
    Rank,
    GiftA,
    GiftB,
    GiftBagNewbie,
    NewbieGuide,
    ExitGame,
    UpgradeTutorial
}
