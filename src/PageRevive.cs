/*
 * Offers to continue a run for 10 fish coins via GameMgr.Resurgence. CloseWindow saves, then moves
 * on to the missions page if CheckMission reports progress, or to the result page otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageRevive : Page {
    public Text fishNum;
    public Button fishReviveBtn, videoBtn;

    public GameObject en_obj, cn_obj;

    static PageRevive me;
    public static PageRevive Me { get { return me; } }

    /// <summary>
    /// 页面初始化
    /// </summary>
    protected override void InitMe() {
        base.InitMe();
        me = this;

        if (ConfigMgr.language == 0) {
            en_obj.SetActive(true);
            cn_obj.SetActive(false);
        } else {
            en_obj.SetActive(false);
            cn_obj.SetActive(true);
        }

        fishNum.text = CatInfoMgr.Me.fishCoin.ToString();
        // Below 10 coins the fish revive is disabled; RefreshMe re-enables it once the balance
        // reaches 10.
        if (CatInfoMgr.Me.fishCoin < 10) {
            fishReviveBtn.interactable = false;
        }
    }

    public void CloseWindow() {
        CatInfoMgr.Me.SaveData();
        CloseMe();
        if(MissionMgr.Me.CheckMission() > 0) {
            UiMgr.Me.ShowPage(PageTypes.Missions, PageShiftType.Add);
            // Set after ShowPage because PageMissions.Me is assigned in that page's InitMe. The
            // flag makes that page's close lead on to the result page.
            PageMissions.Me.FlagGameEndShow = true;
        } else {
            UiMgr.Me.ShowPage(PageTypes.Result, PageShiftType.Add);
        }
    }

    public void ReviveByFish() {
        CatInfoMgr.Me.fishCoin -= 10;
        GameMgr.Me.Resurgence();
        CloseMe();
    }

    public void AddFish() {
        UiMgr.Me.ShowPage(PageTypes.Store, PageShiftType.Add);
        PageStore.Me.coinToggleBtn.isOn = true;
    }

    public override void RefreshMe() {
       
        fishNum.text = CatInfoMgr.Me.fishCoin.ToString();
        if (CatInfoMgr.Me.fishCoin < 10) {
            fishReviveBtn.interactable = false;
        } else {
            fishReviveBtn.interactable = true;
        }
    }
}
