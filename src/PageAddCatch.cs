/*
 * A popup where ten fish coins buy three catches; InitMe records the instance, shows the panel for
 * the current language and sets the coin label and button. RefreshMe re-syncs both; closing
 * resumes time and, unless the game is over, restores in-game items.
 */
using UnityEngine;

using UnityEngine.UI;





public class PageAddCatch : Page

{

    /// <summary>
    /// Set in InitMe and read through Instance; PageExitGame checks it before resuming time.
    /// </summary>
    static private PageAddCatch me ;

    public Text fishCion;

    public Button fishBtn;

    public GameObject en_obj;

    public GameObject cn_obj;



    static public PageAddCatch Instance

    {

        get 

        {

            return me;

        }

    }



    /// <summary>

    /// 实例化

    /// </summary>

    protected override void InitMe()

    {

        base.InitMe();

        me = this;

        // Language 0 shows en_obj; any other value shows cn_obj.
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

        fishCion.text = CatInfoMgr.Me.fishCoin.ToString();

        // This only disables the button; RefreshMe is where it can be re-enabled.
        if (CatInfoMgr.Me.fishCoin < 10)

        {

            fishBtn.interactable = false;

        }

    }
	
	public void CloseWindow()
	{
        Time.timeScale = 1;
		CloseMe();

		if (CatInfoMgr.Me.IsOver)
			return;
		PageInGame.Me.itemRoot.gameObject.SetActive (true);
        // With catches left and a pending obstacle, the jump is retried on that obstacle's
        // Rigidbody.
        if (CatInfoMgr.Me.CatchNum > 0 && CatControl.Instance.canJumpObstacle)
            CatControl.Instance.IsJump(CatControl.Instance.canJumpObstacle.GetComponent<Rigidbody>());
	}

    public void AddCatchByFish()
    {
		UiMgr.Me.GetAddCatch(3);
        // Example: 25 coins drop to 15 and the button stays enabled; 15 drop to 5 and it is
        // disabled.
        CatInfoMgr.Me.fishCoin -= 10;
        CatInfoMgr.Me.CatchNum += 3;
        SoundMgr.Me.PlayButtonClick();
        fishCion.text = CatInfoMgr.Me.fishCoin.ToString();
        if (CatInfoMgr.Me.fishCoin < 10)
        {
            fishBtn.interactable = false;
        }
    }

    public void AddFish()
    {
        UiMgr.Me.ShowPage(PageTypes.Store, PageShiftType.Add);
        PageStore.Me.coinToggleBtn.isOn = true;
    }

    public override void RefreshMe()
    {
        fishCion.text = CatInfoMgr.Me.fishCoin.ToString();
        if (CatInfoMgr.Me.fishCoin < 10)
        {
            fishBtn.interactable = false;
        }
        else
        {
            fishBtn.interactable = true;
        }
    }
}
