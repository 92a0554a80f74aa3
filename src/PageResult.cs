/*
 * Shows the end-of-run result. InitMe picks the language objects, counts the score and fish totals
 * up, and shows the best score for the current mode. When this run beats that best, it flies in
 * the new-record icon, then resets the mission counters. The buttons restart the same mode, return
 * to the main state or open the rank page.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PageResult : Page {
    public AnimationCurve newIconCurve;
    public RectTransform newIcon;
    public Text score, bestScore, fishNum;
    public GameObject logo, RankBtn, ShareBtn;
    public Camera logoCam;

    public GameObject[] en_objs, cn_objs;
    /// <summary>
    /// 页面初始化
    /// </summary>
    protected override void InitMe() {
        base.InitMe();

        if (ConfigMgr.language == 0) {
            SetObjActive(en_objs, true);
            SetObjActive(cn_objs, false);
        } else {
            SetObjActive(en_objs, false);
            SetObjActive(cn_objs, true);
        }

        StartCoroutine(ShowScoreAni(1.5f));


        int modeBestScore = CatInfoMgr.Me.isBombMode ? CatInfoMgr.Me.bombBestScore:CatInfoMgr.Me.bestScore;


        bestScore.text = modeBestScore.ToString();
        // Compared with the stored best for the current mode; the score is truncated to an int
        // first.
        if ((int)CatInfoMgr.Me.score > modeBestScore) {
            StartCoroutine(NewIconAni());
        }

        MissionMgr.Me.ResetCounter();
    }

    void SetObjActive(GameObject[] objs, bool flag) {
        for(int i = 0; i < objs.Length; i++) {
            objs[i].SetActive(flag);
        }
    }


    IEnumerator NewIconAni() {
        // WaitForSeconds and deltaTime are both scaled, so this animation only advances while time
        // is running.
        yield return new WaitForSeconds(1f);
        float useTime = 0.5f;
        float myTime = 0;
        while (myTime < useTime) {
            myTime += Time.deltaTime;
            float rate = myTime / useTime;
            // The same curve value drives both position and scale, so they settle together at 0.5
            // s.
            newIcon.anchoredPosition = Vector2.Lerp(new Vector2(-1000, 1000), new Vector2(-307, 247), newIconCurve.Evaluate(rate));
            newIcon.localScale = Vector3.Lerp(Vector3.one * 3, Vector3.one, newIconCurve.Evaluate(rate));
            yield return null;
        }
    }

    IEnumerator ShowScoreAni(float useTime) {
        float myTime = 0;
        while (myTime < useTime) {
            myTime += Time.deltaTime;
            // Counts up linearly; with a score of 300, at 0.75 s of 1.5 it shows 150. The exact
            // total is written after the loop because the last frame can overshoot.
            score.text = ((int)(((CatInfoMgr.Me.score) * myTime) / useTime)).ToString();
            yield return null;
        }

        score.text = ((int)CatInfoMgr.Me.score).ToString();

        myTime = 0;
        useTime = 0.5f;
        while (myTime < useTime) {
            myTime += Time.deltaTime;
            fishNum.text = "x" + ((int)(((CatInfoMgr.Me.currFishCoin) * myTime) / useTime)).ToString();
            yield return null;
        }
        fishNum.text = "x" + CatInfoMgr.Me.currFishCoin.ToString();
    }

    /// <summary>
    /// 重新开始
    /// </summary>
    public void Restart() {
        // An ad is requested before closing. Bomb mode restarts with StartOnBomb, and other modes
        // with Restart(true, false).
        IapAndroidAd.showAd(AdType.AD_TYPE_CP, -1, null);
        CloseMe();
        if (CatInfoMgr.Me.isBombMode) {
            GameMgr.Me.StartOnBomb(false);
        } else {
            GameMgr.Me.Restart(true, false);
        }
        SoundMgr.Me.PlayButtonClick();
    }

    public void ReturnMain() {
        IapAndroidAd.showAd(AdType.AD_TYPE_CP, -1, null);
        CloseMe();
        GameMgr.Me.Restart(false, false);
        // The upgrade tutorial page opens only while the FirstGameOver key is absent.
        if (!PlayerPrefs.HasKey("FirstGameOver")) {
            UiMgr.Me.ShowPage(PageTypes.UpgradeTutorial, PageShiftType.AddExclusive);
        }
    }

    public void OpenGameCenter() {
        UiMgr.Me.ShowPage(PageTypes.Rank, PageShiftType.AddExclusive);
        SoundMgr.Me.PlayButtonClick();
    }

    public void Share() {
        SoundMgr.Me.PlayButtonClick();
    }
}
