/*
 * Drives the in-game overlay. InitMe records the singleton, fills the score and fish texts from
 * CatInfoMgr, picks the language object and builds three item icons. During play, values arrive
 * through SetScore, SetFish, BestScore and SetBlood. SetBlood redraws the hearts and restarts a
 * fade-out, so the row only shows for a moment after each change. ScaleAni pulses the best-score
 * root until the run is over.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PageInGame : Page {
    public List<Image> bloodList;
    public Sprite[] bloodTex;
    public CanvasGroup bloodGroup;
    public GameObject en_obj, cn_obj;

    /// <summary>
    /// Assigned in InitMe, so Me is null until this page has been initialised.
    /// </summary>
    static PageInGame me;
    public static PageInGame Me { get { return me; } }

    public Text bestScoreNum, scoreNum, fishNum;
    public Transform bestScoreRoot, itemRoot;

    List<ItemInGameIcon> itemIconList = new List<ItemInGameIcon>();

    /// <summary>
    /// Guards ScaleAni so that only one pulse runs at a time; it is cleared when the pulse ends.
    /// </summary>
    bool flagAni = false;
    float aniScale = 0f;
    Coroutine bloodCoroutine;
    public GameObject ItemIconObj;

    protected override void InitMe() {
        base.InitMe();
        me = this;
        scoreNum.text = ((int)CatInfoMgr.Me.score).ToString();
        fishNum.text = "x" + CatInfoMgr.Me.currFishCoin.ToString();

        if (ConfigMgr.language == 0) {
            en_obj.SetActive(true);
            cn_obj.SetActive(false);
        } else {
            en_obj.SetActive(false);
            cn_obj.SetActive(true);
        }
        InitItems();
    }

    /// <summary>
    /// 重新开始
    /// </summary>
    public void Restart() {
        if (CatInfoMgr.Me.isBombMode) {
            GameMgr.Me.StartOnBomb(false);
        } else {
            GameMgr.Me.Restart(true, false);
        }
        SoundMgr.Me.PlayButtonClick();
    }

    public int BestScore {
        set {
            bestScoreNum.text = value.ToString();
        }
    }

    public void SetBestScore(int newScore) {
    }

    public void SetScore(int score) {
        scoreNum.text = score.ToString();
    }

    public void SetFish(int fish) {
        fishNum.text = "x" + fish.ToString();
    }

    void BestScoreAni() {
        if (flagAni) {
            return;
        }
        StartCoroutine(ScaleAni());
    }

    IEnumerator ScaleAni() {
        flagAni = true;
        // aniScale wraps within 0..1 each second, and fix = |aniScale - 0.5| * 2 runs 1 to 0 to 1.
        // For example, aniScale 0.25 gives fix 0.5 and a scale of 1.1 by 1.05.
        while (!CatInfoMgr.Me.IsOver) {
            aniScale += Time.deltaTime;
            if (aniScale > 1) {
                aniScale--;
            }
            float fix = Mathf.Abs((aniScale - 0.5f)) * 2f;
            bestScoreRoot.localScale = new Vector3(1f + fix * 0.2f, 1f + fix * 0.1f, 1f);
            yield return null;
        }
        flagAni = false;
        bestScoreRoot.localScale = Vector3.one;
    }

    public void SetBlood(int current, int max) {

        // Stopping the running fade first means each call restarts it at full opacity, so two
        // fades never fight over the alpha.
        if (bloodCoroutine != null) {
            StopCoroutine(bloodCoroutine);
        }

        // The list only grows, by cloning the first image, and surplus images are hidden below.
        // For example, current 2 and max 5 with 3 images clones 2 and shows 5, the first 2 with
        // bloodTex[0] and the rest with bloodTex[1].
        if (max > bloodList.Count) {
            int numCt = max - bloodList.Count;
            for (int i = 0; i < numCt; i++) {
                Image newBlood = GameObject.Instantiate(bloodList[0]);
                newBlood.transform.SetParent(bloodGroup.transform, false);
                bloodList.Add(newBlood);
            }
        }

        for (int i = 0; i < bloodList.Count; i++) {
            //set texture
            if (i < current) {
                bloodList[i].sprite = bloodTex[0];
            }else {
                bloodList[i].sprite = bloodTex[1];
            }

            //setting
            if (i < max) {
                bloodList[i].gameObject.SetActive(true);
            }else {
                bloodList[i].gameObject.SetActive(false);
            }
        }

        bloodCoroutine = StartCoroutine(BloodAni());
    }

    /// <summary>
    /// Shows the row fully, then fades its alpha linearly to 0 over 2.5 seconds of scaled time.
    /// </summary>
    IEnumerator BloodAni() {
        bloodGroup.alpha = 1f ;

        float useTime = 2.5f;
        float myTime = 0f;
        while(myTime < useTime) {
            yield return null;
            myTime += Time.deltaTime;
            bloodGroup.alpha = 1 - (myTime / useTime);
        }
        bloodGroup.alpha = 0f;
    }

    public void UseItem(int idx) {
        for (int i = 0; i < itemIconList.Count; i++) {
            itemIconList[i].GCD();
        }
    }

    /// <summary>
    /// Reads ItemCtList entries 0 to 2, so that list needs at least three items. Icons are not
    /// cleared first, so each call adds three more.
    /// </summary>
    public void InitItems() {
        for (int i = 0; i < 3; i++) {
            ItemInGameIcon iigi = Instantiate(ItemIconObj).GetComponent<ItemInGameIcon>();
            itemIconList.Add(iigi);
            iigi.InitMe(itemRoot, i, CatInfoMgr.Me.ItemCtList[i]);
        }
    }


}
