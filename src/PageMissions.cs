/*
 * Shows the mission window. InitMe builds one ItemMission for each of the three current mission
 * slots, then sets the completed count, the progress fill and the reward button state from
 * MissionMgr. ProgressUp later refreshes the count and animates the bar toward a new fill.
 * CloseWnd hands over to the result page when the window was opened at game end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


public class PageMissions : Page {
    /// <summary>
    /// 页面单例
    /// </summary>
    static PageMissions me;
    /// <summary>
    /// 页面单例属性
    /// </summary>
    public static PageMissions Me {
        get {
            return me;
        }
    }

    public GameObject itemMission;
    public Image progressBar, rewardImg;
    public Button rewardBtn;
    public Sprite[] RewardSp;

    /// <summary>
    /// Set by PageRevive when this window opens after a run. CloseWnd then opens the result page
    /// and clears the flag.
    /// </summary>
    public bool FlagGameEndShow = false;

    public Text missionNums, finishTxt;

    public GameObject en_obj, cn_obj;
    bool flagProgressing = false;

    public override void RefreshMe() {
        base.RefreshMe();
        rttm.sizeDelta = new Vector2(874, 826);
    }

    protected override void InitMe() {
        me = this;
        base.InitMe();
        if (ConfigMgr.language == 0) {
            finishTxt.text = "Finished";
            en_obj.SetActive(true);
            cn_obj.SetActive(false);
        } else {
            finishTxt.text = "已完成";
            en_obj.SetActive(false);
            cn_obj.SetActive(true);
        }
        for (int i = 0; i < 3; i++) {
            ItemMission im = GameObject.Instantiate(itemMission).GetComponent<ItemMission>();

            im.SetupMe(this.transform, MissionMgr.Me.nowMission[i], i, MissionMgr.Me.MissionFlag(i));
        }

        missionNums.text = MissionMgr.Me.CompletedCt.ToString() + " / " + MissionMgr.maxMissionCt;
        // The fill is the completed fraction; for example, 2 of 3 gives about 0.667.
        progressBar.fillAmount = MissionMgr.Me.CompletedCt * 1f / MissionMgr.maxMissionCt;

        if (MissionMgr.Me.FlagCompleteAll) {
            rewardBtn.interactable = true;
            rewardImg.sprite = RewardSp[1];
        } else {
            rewardBtn.interactable = false;
            rewardImg.sprite = RewardSp[0];
        }

        // Flag index 3 comes after the three mission slots. When it is set, every child of the
        // reward button is hidden and the finished text is shown in their place.
        if (MissionMgr.Me.MissionFlag(3)) {
            for (int i = 0; i < rewardBtn.transform.childCount; i++) {
                rewardBtn.transform.GetChild(i).gameObject.SetActive(false);
            }
            finishTxt.gameObject.SetActive(true);
        } else {
            finishTxt.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    public void CloseWnd() {
        CloseMe();
        if (FlagGameEndShow) {
            UiMgr.Me.ShowPage(PageTypes.Result, PageShiftType.Add);
        }
        FlagGameEndShow = false;
    }

    public void GetDayReward() {
        CatInfoMgr.Me.GetItem(GameItem.Fish, 100);
        MissionMgr.Me.GetDayAllReward();
        rewardBtn.interactable = false;
        rewardImg.sprite = RewardSp[0];
    }

    public void ProgressUp(float newFill) {
        flagProgressing = true;
        missionNums.text = MissionMgr.Me.CompletedCt.ToString() + " / " + MissionMgr.maxMissionCt;

        if (MissionMgr.Me.CompletedCt == MissionMgr.maxMissionCt) {
            rewardBtn.interactable = true;
            rewardImg.sprite = RewardSp[1];
        }

        StartCoroutine(BarValueUp(newFill));
    }

    IEnumerator BarValueUp(float tarFill) {
        float rate = 0;
        float nowFill = progressBar.fillAmount;
        // tarFill becomes the distance still to travel, and the animation lasts half that many
        // seconds, so going from 0.333 to 0.667 takes about 0.167 s. A zero or negative distance
        // skips the loop entirely.
        tarFill -= nowFill;
        
        Vector2 inTime = new Vector2(0f, tarFill * 0.5f);
        while (flagProgressing && inTime.x < inTime.y) {
            inTime.x += Time.deltaTime;
            rate = inTime.x / inTime.y;
            if (rate > 1) {
                rate = 1;
            }
            progressBar.fillAmount = nowFill + (tarFill * rate);
            yield return null;
        }

        // Covers the cases where the loop ran zero times or stopped early because flagProgressing
        // was false.
        progressBar.fillAmount = nowFill + tarFill;
    }
}
