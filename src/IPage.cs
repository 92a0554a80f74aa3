/// <summary>
/// What UiMgr calls on a page.
/// </summary>
public interface IPage
{
    PageTypes PageEnum { get; }
    bool FlagLock { get; set; }
    void ShowMe();
    void HideMe();
    void RefreshMe();
}
