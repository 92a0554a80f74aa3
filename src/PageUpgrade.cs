/*
 * Rows for the store page. ItemProperty shows one of six upgradable properties of an ObstacleInfo
 * with its level progress and upgrade cost. On Upgrade it spends fishCoin, writes the new level
 * back into the ObstacleInfo and saves it through DBMgr.Me. ItemRank places a leaderboard row and
 * marks the top three with crowns. ItemShopItem lists one shop item with its price and owned count
 * and grants one on Buy. ItemProperty and ItemShopItem enable their buttons by comparing
 * CatInfoMgr.Me.fishCoin with the cost, and both report back to PageStore.Me after a purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemProperty : MonoBehaviour
{
    public Text factorDesc;
    public Text factorValue;
    public Text progressNum;
    public Image progressBar;
    public Button upgradeBtn;
    public Text costNum;
    Font numFont;
    Font textFont;
    int numSize;
    public Transform itemIcon;

    /// <summary>
    /// colIndex picks the property, numbered the same way in InitMe and Upgrade: 0 score factor, 1
    /// coin factor, 2 invincibility time, 3 attract time, 4 fly time, 5 sprint time.
    /// </summary>
    int colIndex;
    ObstacleInfo animalInfo;

    /// <summary>
    /// value is the property's level-1 table entry; it is only used to hide the row when that entry
    /// is 0.
    /// </summary>
    int value;
    int currLv;
    int maxLv;
    /// <summary>
    /// x is the shown value at the current level and y the cost from that same level's entry, which
    /// Upgrade charges to leave the level; nextValue holds the same pair for the following level.
    /// </summary>
    Vector2 currValue = Vector2.zero;
    Vector2 nextValue = Vector2.zero;

    private void Awake()
    {
        // The fonts (and the number font's size) set in the editor are kept so the cost label can
        // switch between the number font and the text font for "Full".
        numFont = costNum.font;
        numSize = costNum.fontSize;
        textFont = factorValue.font;
    }

    public void InitMe(ObstacleInfo info, int propertyIndex, bool isHave)
    {
        colIndex = propertyIndex;
        animalInfo = info;

        switch (propertyIndex)
        {
            case 0:
                if (ConfigMgr.language == 0)
                {
                    factorDesc.text = StrRes.ScoreRatePlus;
                }
                else
                {
                    factorDesc.text = StrRes.cn_ScoreRatePlus;
                }
                // info.property is indexed by level, so property[currLv] is the current entry and
                // property[currLv + 1] the next one.
                value = info.property[1].scoreFactor;
                currLv = info.scoreEnhanceLv;
                maxLv = info.maxScoreLv;
                currValue = new Vector2(info.property[currLv].scoreFactor, info.property[currLv].scoreEnhanceCost);
                if (currLv < maxLv)
                {
                    // nextValue is only filled below the maximum level; at the maximum it keeps
                    // whatever it held before.
                    nextValue = new Vector2(info.property[currLv + 1].scoreFactor, info.property[currLv + 1].scoreEnhanceCost);
                }
                // Factors are shown as stored with a percent sign, e.g. 15 becomes "15%".
                factorValue.text = currValue.x.ToString() + "%";
                break;
            case 1:
                if (ConfigMgr.language == 0)
                {
                    factorDesc.text = StrRes.CoinRatePlus;
                }
                else
                {
                    factorDesc.text = StrRes.cn_CoinRatePlus;
                }
                value = info.property[1].coinFactor;
                currLv = info.coinEnhanceLv;
                maxLv = info.maxCoinLv;
                currValue = new Vector2(info.property[currLv].coinFactor, info.property[currLv].coinEnhanceCost);
                if (currLv < maxLv)
                {
                    nextValue = new Vector2(info.property[currLv + 1].coinFactor, info.property[currLv + 1].coinEnhanceCost);
                }
                factorValue.text = currValue.x.ToString() + "%";
                break;
            case 2:
                if (ConfigMgr.language == 0)
                {
                    factorDesc.text = StrRes.InvincibleTimePlus;
                }
                else
                {
                    factorDesc.text = StrRes.cn_InvincibleTimePlus;
                }
                value = info.property[1].invincibilityTime;
                currLv = info.invincibilityEnhanceLv;
                maxLv = info.maxInvincibilityLv;
                // Times are stored in hundredths of a second: 250 becomes 2.5 and, after rounding
                // to two decimals, is shown as "2.5s".
                currValue = new Vector2(info.property[currLv].invincibilityTime * 0.01f, info.property[currLv].invincibilityEnhanceCost);
                if (currLv < maxLv)
                {
                    nextValue = new Vector2(info.property[currLv + 1].invincibilityTime * 0.01f, info.property[currLv + 1].invincibilityEnhanceCost);
                }
                factorValue.text = System.Math.Round(currValue.x, 2).ToString() + "s";
                break;
            case 3:
                if (ConfigMgr.language == 0)
                {
                    factorDesc.text = StrRes.MagnaticTimePlus;
                }
                else
                {
                    factorDesc.text = StrRes.cn_MagnaticTimePlus;
                }
                value = info.property[1].attractTime;
                currLv = info.attractEnhanceLv;
                maxLv = info.maxAttractLv;
                currValue = new Vector2(info.property[currLv].attractTime * 0.01f, info.property[currLv].attractEnhanceCost);
                if (currLv < maxLv)
                {
                    nextValue = new Vector2(info.property[currLv + 1].attractTime * 0.01f, info.property[currLv + 1].attractEnhanceCost);
                }
                factorValue.text = System.Math.Round(currValue.x, 2).ToString() + "s";
                break;
            case 4:
                if (ConfigMgr.language == 0)
                {
                    factorDesc.text = StrRes.FlyTimePlus;
                }
                else
                {
                    factorDesc.text = StrRes.cn_FlyTimePlus;
                }
                value = info.property[1].flyTime;
                currLv = info.flyEnhanceLv;
                maxLv = info.maxFlyLv;
                currValue = new Vector2(info.property[currLv].flyTime * 0.01f, info.property[currLv].flyEnhanceCost);
                if (currLv < maxLv)
                {
                    nextValue = new Vector2(info.property[currLv + 1].flyTime * 0.01f, info.property[currLv + 1].flyEnhanceCost);
                }
                factorValue.text = System.Math.Round(currValue.x, 2).ToString() + "s";
                break;
            case 5:
                if (ConfigMgr.language == 0)
                {
                    factorDesc.text = StrRes.SprintTimePlus;
                }
                else
                {
                    factorDesc.text = StrRes.cn_SprintTimePlus;
                }
                value = info.property[1].sprintTime;
                currLv = info.sprintEnhanceLv;
                maxLv = info.maxSprintLv;
                currValue = new Vector2(info.property[currLv].sprintTime * 0.01f, info.property[currLv].sprintEnhanceCost);
                if (currLv < maxLv)
                {
                    nextValue = new Vector2(info.property[currLv + 1].sprintTime * 0.01f, info.property[currLv + 1].sprintEnhanceCost);
                }
                factorValue.text = System.Math.Round(currValue.x, 2).ToString() + "s";
                break;
        }

        // A zero level-1 entry hides the row and skips the progress and cost setup below.
        if (value == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(true);
        }

        progressNum.text = currLv + "/" + maxLv;
        // The float multiply keeps the ratio fractional: level 2 of 5 fills the bar to 0.4.
        progressBar.fillAmount = currLv * 1.0f / maxLv;

        if (currLv < maxLv)
        {
            // The label may have been switched to the text font for "Full" earlier, so the number
            // font, its size and its material are set again here.
            costNum.font = numFont;
            costNum.fontSize = numSize;
            costNum.material = numFont.material;
            costNum.text = currValue.y.ToString();
            // An unaffordable cost turns red and disables the button; otherwise the cost is white
            // and the button is enabled.
            if (CatInfoMgr.Me.fishCoin < currValue.y)
            {
                costNum.color = Color.red;
                upgradeBtn.interactable = false;
            }
            else
            {
                costNum.color = Color.white;
                upgradeBtn.interactable = true;
            }
        }
        else
        {
            // At the maximum level the button is off, and the cost label shows a fixed word in
            // red, in the text font at size 40 with no material.
            upgradeBtn.interactable = false;
            costNum.font = textFont;
            costNum.material = null;
            costNum.fontSize = 40;
            costNum.color = Color.red;
            if (ConfigMgr.language == 0)
            {
                costNum.text = "Full";
            }
            else
            {
                costNum.text = "满级";
            }
        }

        // A property the player does not have keeps its button disabled, whatever the coins or
        // level.
        if (!isHave)
        {
            upgradeBtn.interactable = false;
        }
    }

    /// <summary>
    /// Re-checks affordability for rows below the maximum level: it enables the button, then
    /// disables it and reddens the cost when fishCoin is short.
    /// </summary>
    public void UpdateButton()
    {
        if(currLv < maxLv)
        {
            upgradeBtn.interactable = true;
            if (CatInfoMgr.Me.fishCoin < currValue.y)
            {
                costNum.color = Color.red;
                upgradeBtn.interactable = false;
            }
        }
    }

    public void Upgrade()
    { 
        print("花费鱼："+currValue.y);
        // An unaffordable upgrade returns before anything is spent or changed.
        if (CatInfoMgr.Me.fishCoin < currValue.y)
        {
            return;
        }
        // The cost is cast to int and subtracted from fishCoin, and the new balance is written to
        // the store page's fish label.
        CatInfoMgr.Me.fishCoin -= (int)currValue.y;
        PageStore.Me.FishNum.text = CatInfoMgr.Me.fishCoin.ToString();
        SoundMgr.Me.PlayButtonClick();
        SoundMgr.Me.PlayUpgrade();
        GameObject efx = GameObject.Instantiate(ResourceMgr.Me.efx[2]);
        // The effect sits 2 units along negative z from the icon and is destroyed after 1 s.
        efx.transform.position = itemIcon.position - Vector3.forward * 2;
        Destroy(efx, 1);
        currLv += 1;
        // The precomputed next pair becomes current; the switch below computes the new next pair
        // from the raised level.
        currValue = nextValue;
        progressNum.text = currLv + "/" + maxLv;
        progressBar.fillAmount = currLv * 1.0f / maxLv;

        // Below the maximum only the cost text changes, so the label keeps the number font it
        // already has.
        if (currLv < maxLv)
        {
            costNum.text = currValue.y.ToString();
        }
        else
        {
            upgradeBtn.interactable = false;
            costNum.font = textFont;
            costNum.material = null;
            costNum.fontSize = 40;
            costNum.color = Color.red;
            if (ConfigMgr.language == 0)
            {
                costNum.text = "Full";
            }
            else
            {
                costNum.text = "满级";
            }
        }

        // PageStore.Me.UpdatePropertys runs before the switch writes the new level into
        // animalInfo.
        PageStore.Me.UpdatePropertys();
        switch (colIndex)
        {
            case 0:
                // Each case writes currLv into the matching level field of the shared
                // ObstacleInfo, recomputes nextValue and refreshes the shown value in the same
                // format as InitMe.
                animalInfo.scoreEnhanceLv = currLv;
                if (currLv < maxLv)
                {
                    nextValue = new Vector2(animalInfo.property[currLv + 1].scoreFactor, animalInfo.property[currLv + 1].scoreEnhanceCost);
                }
                factorValue.text = currValue.x.ToString() + "%";
                break;
            case 1:
                animalInfo.coinEnhanceLv = currLv;
                if (currLv < maxLv)
                {
                    nextValue = new Vector2(animalInfo.property[currLv + 1].coinFactor, animalInfo.property[currLv + 1].coinEnhanceCost);
                }
                factorValue.text = currValue.x.ToString() + "%";
                break;
            case 2:
                animalInfo.invincibilityEnhanceLv = currLv;
                if (currLv < maxLv)
                {
                    nextValue = new Vector2(animalInfo.property[currLv + 1].invincibilityTime * 0.01f, animalInfo.property[currLv + 1].invincibilityEnhanceCost);
                }
                factorValue.text = System.Math.Round(currValue.x, 2).ToString() + "s";
                break;
            case 3:
                animalInfo.attractEnhanceLv = currLv;
                if (currLv < maxLv)
                {
                    nextValue = new Vector2(animalInfo.property[currLv + 1].attractTime * 0.01f, animalInfo.property[currLv + 1].attractEnhanceCost);
                }
                factorValue.text = System.Math.Round(currValue.x, 2).ToString() + "s";
                break;
            case 4:
                animalInfo.flyEnhanceLv = currLv;
                if (currLv < maxLv)
                {
                    nextValue = new Vector2(animalInfo.property[currLv + 1].flyTime * 0.01f, animalInfo.property[currLv + 1].flyEnhanceCost);
                }
                factorValue.text = System.Math.Round(currValue.x, 2).ToString() + "s";
                break;
            case 5:
                animalInfo.sprintEnhanceLv = currLv;
                if (currLv < maxLv)
                {
                    nextValue = new Vector2(animalInfo.property[currLv + 1].sprintTime * 0.01f, animalInfo.property[currLv + 1].sprintEnhanceCost);
                }
                factorValue.text = System.Math.Round(currValue.x, 2).ToString() + "s";
                break;
        }
        // The raised level is saved for this ObstacleInfo's id once animalInfo holds it.
        DBMgr.Me.SaveEnhanceLv(animalInfo.id);
    }
}

public class ItemRank :MonoBehaviour
{
    public GameObject[] Crowns;

    public Text rankTxt;
    public Text scoreTxt;
    public Text nameTxt;
    
    public void InitMe(RectTransform p, int index, string name, int score)
    {
        RectTransform rtm = GetComponent<RectTransform>();
        rtm.SetParent(p);
        rtm.localScale = Vector3.one;
        // Rows are 150 units apart going down from y -10: index 0 sits at -10, index 3 at -460.
        rtm.anchoredPosition = new Vector3(-10, -10 - index * 150, 0);
        // All crowns are turned off first, so only the one for this rank, if any, ends up on.
        for (int i = 0; i < 3; i++)
        {
            Crowns[i].SetActive(false);
        }

        nameTxt.text = name;
        scoreTxt.text = score.ToString();
        switch (index)
        {
            case 0:
                rankTxt.text = "1st";
                Crowns[0].SetActive(true);
                break;
            case 1:
                rankTxt.text = "2nd";
                Crowns[1].SetActive(true);
                break;
            case 2:
                rankTxt.text = "3rd";
                Crowns[2].SetActive(true);
                break;
            default:
                // Zero-based indices past 2 take a "th" suffix, e.g. index 3 gives "4th".
                rankTxt.text = (index + 1) + "th";
                break;
        }
    }
}

public class ItemShopItem : MonoBehaviour
{
    public Text desc;
    public Text detailedDesc;
    public Text itemCt;
    public Text fishNum;
    public GameObject[] icons;
    public Button buyBtn;

    /// <summary>
    /// idx is both the row slot and the item index: it picks the texts, the icon, the ItemCtList
    /// entry and the granted GameItem.
    /// </summary>
    int idx;
    int costFish;

    public void InitMe(Transform root, int midx, int nowCt, int cost)
    {
        idx = midx;
        transform.SetParent(root);
        transform.localScale = Vector3.one;
        // Rows are 250 units apart going down: midx 2 sits at y -500.
        transform.localPosition = new Vector3(0, midx * -250);

        if (ConfigMgr.language == 0)
        {
            desc.text = StrRes.ItemDesc[midx];
            detailedDesc.text = StrRes.ItemDetailedDesc[midx];
        }
        else
        {
            desc.text = StrRes.cn_ItemDesc[midx];
            detailedDesc.text = StrRes.cn_ItemDetailedDesc[midx];
        }
        // The owned count is shown only when positive; zero leaves the label empty.
        if (nowCt > 0)
        {
            itemCt.text = "x" + nowCt.ToString();
        }
        else
        {
            itemCt.text = string.Empty;
        }

        fishNum.text = cost.ToString();

        // The item counts as affordable when fishCoin is at least the cost.
        if (CatInfoMgr.Me.fishCoin >= cost)
        {
            fishNum.color = Color.white;
            buyBtn.interactable = true;
        }
        else
        {
            fishNum.color = Color.red;
            buyBtn.interactable = false;
        }
        costFish = cost;

        // Only the icon whose position matches idx stays active.
        for (int i = 0; i < icons.Length; i++)
        {
            if (i == idx)
            {
                icons[i].SetActive(true);
            }
            else
            {
                icons[i].SetActive(false);
            }
        }
    }

    public void Refresh()
    {
        if (CatInfoMgr.Me.fishCoin >= costFish)
        {
            fishNum.color = Color.white;
            buyBtn.interactable = true;
        }
        else
        {
            fishNum.color = Color.red;
            buyBtn.interactable = false;
        }
    }

    public void Buy()
    {
        // The granted GameItem value is idx + 1, so row 0 grants item 1, while the count shown
        // reads ItemCtList[idx].
        CatInfoMgr.Me.GetItem((GameItem)(idx + 1), 1);
        
        // The new balance, fishCoin minus the cost, is handed to PageStore.Me.FishCoin.
        PageStore.Me.FishCoin = CatInfoMgr.Me.fishCoin - costFish;
        itemCt.text = "x" + CatInfoMgr.Me.ItemCtList[idx].ToString();
        // Here the button stays on only when fishCoin is strictly greater than the cost.
        if (CatInfoMgr.Me.fishCoin > costFish)
        {
            fishNum.color = Color.white;
            buyBtn.interactable = true;
        }
        else
        {
            fishNum.color = Color.red;
            buyBtn.interactable = false;
        } 
        SoundMgr.Me.PlayButtonClick();
        SoundMgr.Me.PlayBuyItem();
        GameObject efx = GameObject.Instantiate(ResourceMgr.Me.efx[2]);
        // The purchase effect is placed at the icons' parent and destroyed after 1 s.
        efx.transform.position = icons[0].transform.parent.position;
        Destroy(efx, 1);
        PageStore.Me.RefreshItems();
    }
}
