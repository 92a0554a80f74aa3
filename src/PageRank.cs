/*
 * Shows the leaderboard for the current mode. InitMe shows the mode's best score and posts the
 * device ID, name and that score through GetRanking. GetRanking waits up to 5 seconds and parses
 * the reply into nameList, scoreList and myRank, after which UpdateRanking rebuilds the rows and
 * the rank text. ChangeName checks a new name against StrRes.blockWords, then stores it and sends
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PageRank : Page {
    public GameObject itemObj;
    public RectTransform itemRoot;

    public Text rank, score;
    public Image TitleImg;
    public InputField nameInput;
    public Sprite[] title;
    public GameObject noNet;
    public Text errorText;

    List<string> nameList;
    List<int> scoreList;

    List<ItemRank> rankList = new List<ItemRank>();

    int myRank = -1;

    protected override void InitMe() {
        base.InitMe();

        // The language index picks the title sprite directly, so title needs one sprite for each
        // language value.
        TitleImg.sprite = title[ConfigMgr.language];
        nameInput.text = CatInfoMgr.Me.rankingName;
        if (CatInfoMgr.Me.isBombMode) {
            score.text = CatInfoMgr.Me.bombBestScore.ToString();
            SendBombData();
        } else {
            score.text = CatInfoMgr.Me.bestScore.ToString();
            SendData();
        }

    }

    void SendData() {
        WWWForm form = new WWWForm();
        form.AddField("ID", SystemInfo.deviceUniqueIdentifier);
        form.AddField("Name", CatInfoMgr.Me.rankingName);
        form.AddField("Score", CatInfoMgr.Me.bestScore);

        UiMgr.Me.ShowWaiting();
        StartCoroutine(GetRanking(ConfigMgr.rankUrl, form));
    }

    void SendBombData() {
        WWWForm form = new WWWForm();
        form.AddField("ID", SystemInfo.deviceUniqueIdentifier);
        form.AddField("Name", CatInfoMgr.Me.rankingName);
        form.AddField("Score", CatInfoMgr.Me.bombBestScore);

        UiMgr.Me.ShowWaiting();
        StartCoroutine(GetRanking(ConfigMgr.bombRankUrl, form));
    }

    /// <summary>
    /// 筛选非法字符
    /// </summary>
    public void ChangeName(string newName) {
        // A rejected name leaves rankingName and the saved key unchanged and puts the stored name
        // back into the field.
        if (StrRes.blockWords.Contains(newName)) {
            StartCoroutine(ShowErrorTip());
            nameInput.text = CatInfoMgr.Me.rankingName;

            return;
        }
        CatInfoMgr.Me.rankingName = newName;
        PlayerPrefs.SetString("RankName", newName);

        if (CatInfoMgr.Me.isBombMode) {
            SendBombData();
        } else {
            SendData();
        }
    }

    /// <summary>
    /// Fades the error text from opaque to clear over 2 seconds; the object stays active at alpha
    /// 0.
    /// </summary>
    IEnumerator ShowErrorTip() {
        errorText.gameObject.SetActive(true);

        Vector2 t = new Vector2(0, 2f);

        while (t.x < t.y) {
            t.x += Time.deltaTime;

            errorText.canvasRenderer.SetAlpha(1 - (t.x / t.y));
            yield return null;
        }
    }

    void UpdateRanking() {
        noNet.gameObject.SetActive(false);
        // Old rows are destroyed and the list replaced before new rows are made, so each reply
        // shows only its own entries.
        for (int i = 0; i < rankList.Count; i++) {
            UnityEngine.Object.Destroy(rankList[i].gameObject);
        }

        rankList = new List<ItemRank>();

        for (int i = 0; i < nameList.Count; i++) {
            ItemRank ir = UnityEngine.Object.Instantiate(itemObj).GetComponent<ItemRank>();
            ir.InitMe(itemRoot, i, nameList[i], scoreList[i]);

            rankList.Add(ir);
        }

        // The rank counts from 0: 0 to 2 print as 1st to 3rd, any other as its place with its
        // suffix, e.g. 3 gives 4th, 20 gives 21st and 10 gives 11th.
        switch (myRank) {
            case 0:
                rank.text = "1st";
                break;

            case 1:
                rank.text = "2nd";
                break;

            case 2:
                rank.text = "3rd";
                break;

            default:
                int place = myRank + 1;
                string[] suffix = { "th", "st", "nd", "rd" };
                // The index is 0 for the teens, since place % 100 / 10 == 1 (112 gives 12, so
                // "th"), and for last digits above 3. Otherwise the last digit picks st, nd or rd,
                // so 42 gives "nd".
                rank.text = place + suffix[place % 100 / 10 == 1 || place % 10 > 3 ? 0 : place % 10];
                break;
        }
        // Content height is 150 per row plus 10, so 10 rows give 1510.
        itemRoot.sizeDelta = new Vector2(700, 10 + (150 * nameList.Count));
    }

    public int MyRank { get { return myRank; } set { myRank = value; } }


    public IEnumerator GetRanking(string url, WWWForm form) {
        // With no network, the waiting view is hidden and the no-network object is shown without
        // sending anything.
        if(Application.internetReachability == NetworkReachability.NotReachable) {
            UiMgr.Me.HideWaiting();
                noNet.gameObject.SetActive(true);
            yield break;
        }


        Debug.Log(url);
        float t = 0;

        WWW www = new WWW(url, form);
        while (!www.isDone) {
            t += Time.deltaTime;

            // After 5 seconds of scaled time the request is abandoned. The waiting view is hidden,
            // but neither the rows nor the no-network object change.
            if(t > 5) {
                UiMgr.Me.HideWaiting();


                yield break;
            }

            yield return null;
        }

        UiMgr.Me.HideWaiting();
        if (www.error != null) {
            Debug.Log("error is :" + www.error);
            noNet.gameObject.SetActive(true);
            yield break;
        } else {
            Debug.Log("request result :" + www.text);
            nameList = new List<string>();
                scoreList = new List<int>();

            // The reply holds "name,score" entries joined by ";", then "|" and the player's rank
            // counted from 0. Empty entries are skipped, and an empty reply leaves both lists
            // empty and myRank unchanged. A non-numeric rank or score makes int.Parse throw, which
            // ends the coroutine before UpdateRanking.
            if (www.text != string.Empty) {
                string[] sl = www.text.Split('|');
                myRank = int.Parse(sl[1]);
                sl = sl[0].Split(';');
                for (int i = 0; i < sl.Length; i++) {
                    if (sl[i] == string.Empty) {
                        continue;
                    }
                    string[] subs = sl[i].Split(',');
                    nameList.Add(subs[0]);
                    scoreList.Add(int.Parse(subs[1]));
                }
            }
                UpdateRanking();
        }
    }
}
