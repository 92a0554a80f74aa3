/*
 * Three gift pages that grant items once an ad shown through IapAndroidAd.showAd reports back to
 * GainItems. PageGiftA and PageGiftB grant their items list one entry every 1.5 s and then refresh
 * the fish count. PageGiftNewbie adds catches and one item, stores an empty string under the
 * GiftNewbie key, disables its button and closes. flagbuying marks a grant in progress; it is
 * cleared when the grant ends and, in A and B, when the ad fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PageGiftA : Page 
{
    private static PageGiftA me;
    public static PageGiftA Me
    {
        get
        {
            return me;
        }
    }

    /// <summary>
    /// items and itemCts are parallel: itemCts[i] is the count granted for items[i], so itemCts
    /// needs at least as many entries as items.
    /// </summary>
    public GameItem[] items;
    public int[] itemCts;
    public Text fishNum;
    public Text btnText;
    public Text oldPrice;
    public Button getBtn;
    public GameObject en_obj;
    public GameObject cn_obj;
    bool flagbuying = false;
    protected override void InitMe()
    {
        base.InitMe();
        me = this;
        // language 0 shows en_obj; any other value shows cn_obj.
        if (ConfigMgr.language == 0)
        {
            en_obj.SetActive(true);
            cn_obj.SetActive(false);
        }
        else
        {
            en_obj.SetActive(false);
            cn_obj.SetActive(true);
        }

        fishNum.text = CatInfoMgr.Me.fishCoin.ToString();
    }


    public void BuyGift()
    {
        Debug.Log("Buy Gift A");
        // GainItems receives whether the ad succeeded; only success starts the grant.
        IapAndroidAd.showAd(AdType.AD_TYPE_SP,2000,GainItems);
        if (flagbuying)
            return;
        flagbuying = true;
    }

    void GainItems(bool _success)
    {
        if(_success) 
            StartCoroutine(ShowGetItem());
        else
        {
            flagbuying = false;
        }
    }

    IEnumerator ShowGetItem()
    {
        int i = 0;
        // Each grant waits 1.5 s before the next one, so three items take about 4.5 s before the
        // fish label updates.
        while (i < items.Length)
        {
            CatInfoMgr.Me.GetItem(items[i],itemCts[i]);
            yield return new WaitForSeconds(1.5f);
            i ++;
                

        }
        fishNum.text = CatInfoMgr.Me.fishCoin.ToString();
        flagbuying = false;
    }
}

public class PageGiftB : Page 
{
    private static PageGiftB me;
    public static PageGiftB Me
    {
        get
        {
            return me;
        }
    }
    public GameItem[] items;
    public int[] itemCts;
    public Text fishNum;
    public Text btnText;
    public Text oldPrice;
    public Button getBtn;
    public GameObject en_obj;
    public GameObject cn_obj;
    bool flagbuying = false;
    protected override void InitMe()
    {
        base.InitMe();
        me = this;
        if (ConfigMgr.language == 0)
        {
            en_obj.SetActive(true);
            cn_obj.SetActive(false);
        }
        else
        {
            en_obj.SetActive(false);
            cn_obj.SetActive(true);
        }
        fishNum.text = CatInfoMgr.Me.fishCoin.ToString();
    }
    
    public void BuyGift()
    {
        Debug.Log("Buy Gift B");
        IapAndroidAd.showAd(AdType.AD_TYPE_SP,1000,GainItems);
        if (flagbuying)
            return;
        flagbuying = true;
    }
    
    void GainItems(bool _success)
    {
        if(_success) 
            StartCoroutine(ShowGetItem());
        else
        {
            flagbuying = false;
        }
    }
    
    IEnumerator ShowGetItem()
    {
        // PageGiftB also hides UiMgr's waiting indicator as the grant starts.
        UiMgr.Me.HideWaiting();
        int i = 0;
        while (i < items.Length)
        {
            CatInfoMgr.Me.GetItem(items[i],itemCts[i]);
            yield return new WaitForSeconds(1.5f);
            i ++;
                

        }
        fishNum.text = CatInfoMgr.Me.fishCoin.ToString();
        flagbuying = false;
    }
}

public class PageGiftNewbie : Page 
{
    public Button buyBtn;
    public GameItem item;
    bool flagbuying = false;
    public int catchItemCount = 3;
    public int itemCount = 10;
    
    public void BuyGift()
    {
        // The newbie gift checks flagbuying before showing the ad, so a second tap during a
        // pending ad returns early.
        if (flagbuying)
            return;
        flagbuying = true;
        IapAndroidAd.showAd(AdType.AD_TYPE_SP,3000,GainItems);
    }
    
    void GainItems(bool _success)
    {
        buyBtn.interactable = false;
        PlayerPrefs.SetString("GiftNewbie",string.Empty);
        StartCoroutine(ShowGetItem());
    }
    
    IEnumerator ShowGetItem()
    {
        UiMgr.Me.HideWaiting();
        // With the defaults, 3 catches are added and shown at once, and 10 of the item follow
        // after 1.5 s.
        CatInfoMgr.Me.CatchNum += catchItemCount;
        UiMgr.Me.GetAddCatch(catchItemCount);
        yield return new WaitForSeconds(1.5f);
        CatInfoMgr.Me.GetItem(item, itemCount);
        flagbuying = false;
        CloseWindow();
    }

    public void CloseWindow()
    {
        CloseMe();
        // CloseMe runs first; then the page UiMgr reports as current is refreshed.
        UiMgr.Me.NowPage.RefreshMe();
    }

}
