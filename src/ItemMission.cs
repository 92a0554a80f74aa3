/*
 * Fills one mission row from a MissionInfo and lets the player claim its reward. SetupMe places
 * the row by slot index and fills it. UpdateMissionInfo picks the text language, the claimable or
 * numbered look, and the reward icon and count from the first reward pair in MissionInfo.dicHost.
 * GetReward plays a half-second flip and asks MissionMgr.Me to grant the slot's reward. It then
 * refills the row from the mission MissionMgr now holds at that slot and passes the completed
 * fraction to PageMissions.Me.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TalroDor;

public class ItemMission : MonoBehaviour
{
    public Button btn;
    public Text conditionTxt;
    public Image checkIcon;

    public Image numIcon;

    public GameObject bonusRoot;
    public GameObject[] bonusObjs;
    public Text bonusCt;
    public Text bonusNum;

    public Image Bg;
    public Sprite[] bgSprite;
    public Sprite[] idxSprite;

    public Animator ani;

    int index;
    GameItem itype;
    int ct;

    public void SetupMe(Transform p, MissionInfo info, int idx, bool canTouch)
    {
        transform.SetParent(p);
        transform.localScale = Vector3.one;
        // Rows sit 200 units apart going down: slot 0 at y 200, slot 1 at 0, slot 2 at -200.
        transform.localPosition = new Vector3(0, 200 - idx * 200);

        // index is set before the refresh because the unclaimable branch reads idxSprite[index].
        index = idx;

        UpdateMissionInfo(info, canTouch);
    }

    void UpdateMissionInfo(MissionInfo info, bool canTouch)
    {
        if (info != null)
        {
            if (ConfigMgr.language == 0)
            {
                conditionTxt.text = info.DescEn;
            }
            else
            {
                conditionTxt.text = info.Desc;
            }
            btn.interactable = canTouch;
            // When claimable, the row shows the check icon on bgSprite[1]; otherwise it shows the
            // slot's number sprite on bgSprite[0].
            if (canTouch)
            {
                numIcon.gameObject.SetActive(false);
                checkIcon.gameObject.SetActive(true);
                Bg.sprite = bgSprite[1];
            }
            else
            {
                numIcon.gameObject.SetActive(true);
                numIcon.sprite = idxSprite[index];
                checkIcon.gameObject.SetActive(false);
                Bg.sprite = bgSprite[0];
            }
            List<int2> rewardPairs = MissionInfo.dicHost.GetData(info.Reward);
            itype = (GameItem)rewardPairs[0].X;
            ct = rewardPairs[0].Y;
            // bonusObjs is indexed by reward type, so type 2 shows bonusObjs[2] and hides the
            // other four; a type outside 0 to 4 leaves all five hidden.
            for (int i = 0; i < 5; i++)
            {
                if (rewardPairs[0].X == i)
                {
                    bonusObjs[i].gameObject.SetActive(true);
                }
                else
                {
                    bonusObjs[i].gameObject.SetActive(false);
                }
            }
            bonusNum.text = "x " + rewardPairs[0].Y;
        }
        else
        {
            // A null mission means the slot is empty: the row gets the no-mission text, a disabled
            // button and no reward icons.
            Bg.sprite = bgSprite[1];
            if (ConfigMgr.language == 0)
            {
                conditionTxt.text = StrRes.MsgNoMission;
            }
            else
            {
                conditionTxt.text = StrRes.cn_MsgNoMission;
            }
            btn.interactable = false;
            numIcon.gameObject.SetActive(false);
            checkIcon.gameObject.SetActive(true);
            for (int i = 0; i < 5; i++)
            {
                bonusObjs[i].gameObject.SetActive(false);
            }
            bonusNum.gameObject.SetActive(false);
        }
    }

    public void GetReward()
    {
        btn.interactable = false;
        StartCoroutine(RotAni(null));
        MissionMgr.Me.GainReward(index);
        // GainReward runs first so the refresh reads the slot's mission and flag as they are after
        // the claim.
        UpdateMissionInfo(MissionMgr.Me.nowMission[index], MissionMgr.Me.MissionFlag(index));
        // The float multiply avoids integer division, e.g. 3 completed of 5 gives 0.6.
        PageMissions.Me.ProgressUp(MissionMgr.Me.CompletedCt * 1.0f / MissionMgr.maxMissionCt);
    }

    IEnumerator RotAni(MissionInfo nInfo)
    {
        Vector2 inTime = new Vector2(0, 0.5f);
        bool flagSwitch = true;

        bonusRoot.SetActive(false);

        while (inTime.x < inTime.y)
        {
            inTime.x += Time.deltaTime;
            float rate = inTime.x / inTime.y;
            if (rate > 0.5f && flagSwitch)
            {
                flagSwitch = false;
            }
            // rate goes from 0 to 1 over 0.5 s, turning the row one full turn around x; the last
            // frame can pass 1, so the rotation is reset to identity afterwards.
            transform.localRotation = Quaternion.Euler(rate * 360, 0, 0);
            yield return null;
        }

        bonusRoot.SetActive(true);
        transform.localRotation = Quaternion.identity;
    }

}
