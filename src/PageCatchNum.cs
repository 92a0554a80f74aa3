/*
 * Shows the catch count and runs a 20-second catch cooldown: WaitCD clears canCatch and drains the
 * mask fill from 1 to 0, and Reset ends it early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageCatchNum : Page
{
    public Image mask;
    public Text numTxt;
    public bool canCatch = true;
    
    private static PageCatchNum me;
    public static PageCatchNum Me
    {
        get
        {
            return me;
        }
    }
    
    protected override void InitMe()
    {
        base.InitMe();
        // Me stays null until this page has been initialised.
        me = this;
        ChangeNum(CatInfoMgr.Me.CatchNum);
    }

    public void ChangeNum(int n)
    {
        numTxt.text = n.ToString();
    }

    public void WaitCD()
    {
        StartCoroutine(CD());
    }
    
    IEnumerator CD()
    {
        canCatch = false;
        mask.fillAmount = 1;
        float useTime = 0;
        while (useTime < 20)
        {
            useTime += Time.deltaTime;
            // Five seconds in, the fill is 1 - 5/20 = 0.75.
            mask.fillAmount = 1 - useTime / 20.0f;
            yield return null;
        }
        mask.fillAmount = 0;
        canCatch = true;
    }

    public void Reset()
    {
        StopAllCoroutines();
        mask.fillAmount = 0;
        canCatch = true;
    }
}
