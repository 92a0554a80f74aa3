/*
 * Builds each UI template as a parentless, and so inactive, root. It fills the root's component
 * fields with freshly made children and passes the root to Prefab under a "Prefabs/Pages/" or
 * "Prefabs/Items/" path. Load calls RegisterPages, which makes UiMgr first and then every page,
 * using StorePage and the row builders as helpers. The mission, rank, shop and in-run item rows
 * are separate roots, and their results are stored on page fields. Buttons and toggles get
 * persistent listeners whose targets are fixed when they are built.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEditor.Events;

/// <summary>
/// The UI prefabs: UiMgr with its own windows, one page per PageTypes name, the list rows.
/// Buttons are named after the method they call.
/// </summary>
public static partial class MainScene
{
	/// <summary>
	/// Makes a parentless UI object named after the page type with T on it, so Obj leaves it
	/// inactive, and passes it to Prefab under "Prefabs/Pages/" plus that name. For example,
	/// PageTypes.Store gives "Prefabs/Pages/Store". The component is then read from whatever Prefab
	/// returns.
	/// </summary>
	static T Page<T>(PageTypes type) where T : Page
	{
		return Prefab("Prefabs/Pages/" + type, Ui(type.ToString(), null, typeof(T))).GetComponent<T>();
	}

	/// <summary>
	/// Returns a new empty array on every read. Because a = b = None reads it once, a page's
	/// en_objs and cn_objs then share one empty array.
	/// </summary>
	static GameObject[] None { get { return new GameObject[0]; } }

	/// <summary>
	/// Builds UiMgr's template, then one page for each PageTypes value other than None, wiring each
	/// page's fields right after its root is made.
	/// </summary>
	static void RegisterPages()
	{
		UiPrefab();

		PageCatchNum cn = Page<PageCatchNum>(PageTypes.CatchNum);
		cn.numTxt = Txt(cn.transform, "CatchNum");
		cn.mask = Img(cn.transform, "CatchCD");
		cn.mask.fillAmount = 0;

		PageStart st = Page<PageStart>(PageTypes.Start);
		// Btns names each button after its method, and the two Find calls below rely on that.
		// "OpenGameCenter" and "OpenGiftNewbie" resolve only while those methods keep their names.
		Btns(st.transform, st.StartGame, st.BackSelectMode, st.OpenSignIn, st.OpenStore, st.OpenAddCatch, st.OpenSetup, st.OpenGameCenter,
			st.ShowMission, st.ShowGift1, st.ShowGift2, st.OpenGiftNewbie);
		st.RankBtn = st.transform.Find("OpenGameCenter").gameObject;
		st.giftNewbieBtn = st.transform.Find("OpenGiftNewbie").gameObject;
		st.en_objs = st.cn_objs = None;

		PageSignIn si = Page<PageSignIn>(PageTypes.SignIn);
		Transform t = si.transform;
		si.icons = new Image[7];
		si.flags = new Image[7];
		si.numbers = new Text[7];
		// Seven cells, Day1 to Day7: array index i is day i + 1, and each cell's text object has
		// the same name as its cell.
		for (int i = 0; i < 7; i++)
		{
			Transform day = Ui("Day" + (i + 1), t).transform;
			si.icons[i] = Img(day, "Icon");
			si.flags[i] = Img(day, "Signed");
			si.flags[i].sprite = new Sprite("Signed");
			si.numbers[i] = Txt(day, "Day" + (i + 1));
		}
		// Named after the page's SingIn method as it is spelled, and built disabled.
		si.signInBtn = Btn(t, "SingIn", si.SingIn);
		si.signInBtn.interactable = false;
		si.deactivate = Img(t, "Deactivate");
		Btn(t, "CloseMe", si.CloseMe);
		si.en_objs = si.cn_objs = None;

		PageRevive rv = Page<PageRevive>(PageTypes.Revive);
		t = rv.transform;
		rv.fishNum = Txt(t, "FishNum");
		rv.fishReviveBtn = Btn(t, "ReviveByFish", rv.ReviveByFish);
		rv.videoBtn = Btn(t, "Video");
		Btns(t, rv.CloseWindow, rv.AddFish);
		Lang(t, out rv.en_obj, out rv.cn_obj);

		PageMissions ms = Page<PageMissions>(PageTypes.Missions);
		t = ms.transform;
		// A separate root template under Prefabs/Items, not a child of this page.
		ms.itemMission = MissionRow();
		ms.progressBar = Img(t, "Progress");
		ms.rewardImg = Img(t, "RewardImg");
		ms.RewardSp = Sprites("RewardOff", "RewardOn");
		ms.missionNums = Txt(t, "MissionNums");
		ms.rewardBtn = Btn(t, "GetDayReward", ms.GetDayReward);
		Txt(ms.rewardBtn.transform, "Reward", "x100");
		ms.finishTxt = Txt(t, "Finished");
		Btn(t, "CloseWnd", ms.CloseWnd);
		Lang(t, out ms.en_obj, out ms.cn_obj);

		PageResult rs = Page<PageResult>(PageTypes.Result);
		t = rs.transform;
		// The New mark starts far out at (-1000, 1000), with a straight curve from 0 to 1.
		rs.newIconCurve = AnimationCurve.Linear(0, 0, 1, 1);
		rs.newIcon = Img(t, "New").GetComponent<RectTransform>();
		rs.newIcon.anchoredPosition = new Vector2(-1000, 1000);
		rs.score = Txt(t, "Score");
		rs.bestScore = Txt(t, "BestScore");
		rs.fishNum = Txt(t, "FishNum");
		rs.logo = Img(t, "Logo").gameObject;
		rs.logoCam = Obj("LogoCam", t, typeof(Camera)).GetComponent<Camera>();
		Btns(t, rs.Restart, rs.ReturnMain);
		rs.RankBtn = Btn(t, "OpenGameCenter", rs.OpenGameCenter).gameObject;
		rs.ShareBtn = Btn(t, "Share", rs.Share).gameObject;
		rs.en_objs = rs.cn_objs = None;

		PageInGame ig = Page<PageInGame>(PageTypes.InGame);
		t = ig.transform;
		ig.bestScoreRoot = Ui("BestScoreRoot", t).transform;
		ig.bestScoreNum = Txt(ig.bestScoreRoot, "BestScore");
		ig.scoreNum = Txt(t, "Score");
		ig.fishNum = Txt(t, "Fish");
		ig.bloodGroup = Ui("Lives", t, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		// Starts with a single Life image; in bloodTex, index 0 is full and index 1 is empty.
		ig.bloodList = new System.Collections.Generic.List<Image> { Img(ig.bloodGroup.transform, "Life") };
		ig.bloodTex = Sprites("LifeFull", "LifeEmpty");
		ig.itemRoot = Ui("Items", t).transform;
		// The slot template. ItemInGameIcon.InitMe parents each copy under the root it is given at
		// y = -150 * index, so slot 2 sits 300 units below slot 0.
		ig.ItemIconObj = ItemIcon();
		Btn(t, "Restart", ig.Restart);
		Lang(t, out ig.en_obj, out ig.cn_obj);

		PageAddCatch ac = Page<PageAddCatch>(PageTypes.AddCatch);
		t = ac.transform;
		ac.fishCion = Txt(t, "FishNum");
		ac.fishBtn = Btn(t, "AddCatchByFish", ac.AddCatchByFish);
		Btns(t, ac.AddFish, ac.CloseWindow);
		Lang(t, out ac.en_obj, out ac.cn_obj);

		StorePage();

		PageSetup su = Page<PageSetup>(PageTypes.Setup);
		t = su.transform;
		su.muteIcon = Img(t, "MuteIcon").gameObject;
		ToggleGroup mode = Ui("Mode", t, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
		// MoveToggle starts on and ClickToggle off within one group; neither gets a listener here.
		su.moveToggle = Tgl(mode.transform, "MoveToggle", mode, true);
		su.clickToggle = Tgl(mode.transform, "ClickToggle", mode, false);
		Btns(t, su.Mute, su.ClickChangeMode, su.CloseMe);
		su.en_objs = su.cn_objs = None;

		PageTutorial tu = Page<PageTutorial>(PageTypes.Tutorial);
		t = tu.transform;
		tu.slideRoot = Ui("Slides", t).GetComponent<RectTransform>();
		tu.clickRoot = Ui("Clicks", t).GetComponent<RectTransform>();
		// Three slide panels and three click panels, Slide1 to Slide3 and Click1 to Click3, at
		// indexes 0 to 2.
		tu.slideChilds = new RectTransform[3];
		tu.clickChilds = new RectTransform[3];
		for (int i = 0; i < 3; i++)
		{
			tu.slideChilds[i] = Ui("Slide" + (i + 1), tu.slideRoot).GetComponent<RectTransform>();
			tu.clickChilds[i] = Ui("Click" + (i + 1), tu.clickRoot).GetComponent<RectTransform>();
		}
		tu.leftBtn = Btn(t, "LeftClick", tu.LeftClick);
		// The left arrow starts disabled and the right one live.
		tu.leftBtn.interactable = false;
		tu.rightBtn = Btn(t, "RightClick", tu.RightClick);
		Btn(t, "CloseWindow", tu.CloseWindow);
		tu.en_objs = tu.cn_objs = None;

		PageRank rk = Page<PageRank>(PageTypes.Rank);
		t = rk.transform;
		rk.itemObj = RankRow();
		rk.TitleImg = Img(t, "Title");
		rk.title = Sprites("TitleEn", "TitleCn");
		rk.score = Txt(t, "BestScore");
		rk.rank = Txt(t, "MyRank");
		rk.nameInput = Ui("NameInput", t, typeof(Image), typeof(InputField)).GetComponent<InputField>();
		// ChangeName receives the field's text each time editing ends.
		UnityEventTools.AddPersistentListener(rk.nameInput.onEndEdit, rk.ChangeName);
		rk.itemRoot = Ui("Board", t).GetComponent<RectTransform>();
		rk.noNet = Txt(t, "NoNet", "No network").gameObject;
		rk.noNet.SetActive(false);
		rk.errorText = Txt(t, "Error", "This name is not allowed");
		rk.errorText.gameObject.SetActive(false);
		Btn(t, "CloseMe", rk.CloseMe);

		PageGiftA ga = Page<PageGiftA>(PageTypes.GiftA);
		t = ga.transform;
		// items and itemCts pair by index: 200 fish, 3 Invincible and 3 Magnet. The prices are
		// fixed label text.
		ga.items = new[] { GameItem.Fish, GameItem.Invincible, GameItem.Magnet };
		ga.itemCts = new[] { 200, 3, 3 };
		ga.fishNum = Txt(t, "FishNum");
		ga.btnText = Txt(t, "Price", "$0.99");
		ga.oldPrice = Txt(t, "OldPrice", "$1.99");
		ga.getBtn = Btn(t, "BuyGift", ga.BuyGift);
		Btn(t, "CloseMe", ga.CloseMe);
		Lang(t, out ga.en_obj, out ga.cn_obj);

		PageGiftB gb = Page<PageGiftB>(PageTypes.GiftB);
		t = gb.transform;
		// Same layout as GiftA: 500 fish, 5 Fly and 5 Sprint.
		gb.items = new[] { GameItem.Fish, GameItem.Fly, GameItem.Sprint };
		gb.itemCts = new[] { 500, 5, 5 };
		gb.fishNum = Txt(t, "FishNum");
		gb.btnText = Txt(t, "Price", "$1.99");
		gb.oldPrice = Txt(t, "OldPrice", "$3.99");
		gb.getBtn = Btn(t, "BuyGift", gb.BuyGift);
		Btn(t, "CloseMe", gb.CloseMe);
		Lang(t, out gb.en_obj, out gb.cn_obj);

		// The enum value is GiftBagNewbie, so the object and its path use that name rather than
		// the class name.
		PageGiftNewbie gn = Page<PageGiftNewbie>(PageTypes.GiftBagNewbie);
		gn.item = GameItem.Invincible;
		gn.buyBtn = Btn(gn.transform, "BuyGift", gn.BuyGift);
		Btn(gn.transform, "CloseWindow", gn.CloseWindow);

		PageNewbieGuide ng = Page<PageNewbieGuide>(PageTypes.NewbieGuide);
		t = ng.transform;
		ng.tipObj = Ui("TipBox", t);
		ng.content = Txt(ng.tipObj.transform, "Tip");
		ng.btn = Btn(ng.tipObj.transform, "Next", ng.Next);
		ng.tipObj.SetActive(false);
		ng.arrow = Img(t, "Arrow").GetComponent<RectTransform>();
		ng.handImage = Img(t, "Hand");
		ng.hand = ng.handImage.GetComponent<RectTransform>();
		ng.handSprites = Sprites("Hand", "HandDown");
		ng.flagFish = Img(t, "FishMark");
		// The arrow, hand and fish mark start hidden, like the tip box above.
		foreach (Component c in new Component[] { ng.arrow, ng.hand, ng.flagFish })
			c.gameObject.SetActive(false);

		PageExitGame ex = Page<PageExitGame>(PageTypes.ExitGame);
		Btns(ex.transform, ex.Exit, ex.Cancel);

		PageUpgradeTutorial ut = Page<PageUpgradeTutorial>(PageTypes.UpgradeTutorial);
		// btn keeps the button's RectTransform, and the finger image is its child. Finger is index
		// 0 and FingerDown is index 1.
		ut.btn = Btn(ut.transform, "OnMyClick", ut.OnMyClick).GetComponent<RectTransform>();
		ut.finger = Img(ut.btn, "Finger");
		ut.textures = Sprites("Finger", "FingerDown");
	}

	// UiMgr: the page mount and its own windows (loading, transition, waiting, got-item,
	// mode choice, exit and buy dialogs) with the UI camera.
	static void UiPrefab()
	{
		// Saved under the same Pages path as the pages, even though UiMgr has no PageTypes value.
		GameObject go = Prefab("Prefabs/Pages/UiMgr", Ui("UiMgr", null, typeof(UiMgr)));
		UiMgr u = go.GetComponent<UiMgr>();
		Transform t = go.transform;
		u.uiCamera = Obj("UiCamera", t, typeof(Camera)).GetComponent<Camera>();
		u.mountTm = Ui("Pages", t).transform;
		u.overlayTm = Ui("Overlay", t).transform;
		u.mask = Img(t, "Mask").gameObject;
		u.transition = Ui("Transition", t, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
		u.loadingObj = Ui("Loading", t);
		u.loadingImage = Img(u.loadingObj.transform, "LoadingBar").GetComponent<RectTransform>();
		u.infoTxt = Txt(t, "Info").gameObject;
		u.WaitObj = Txt(t, "Waiting", "...").gameObject;
		foreach (GameObject w in new[] { u.mask, u.transition.gameObject, u.loadingObj, u.infoTxt, u.WaitObj })
			w.SetActive(false);

		u.GetItemWnd = Ui("GetItem", t);
		Obj("Particle", u.GetItemWnd.transform, typeof(ParticleSystem));
		// Built in GameItem code order, so ItemList[3] is the Fly icon and ItemList[0] serves Fish
		// and Gold alike.
		u.ItemList = Icons(u.GetItemWnd.transform, "Fish", "Invincible", "Magnet", "Fly", "Sprint");
		u.catchTex = Img(u.GetItemWnd.transform, "Catch");
		u.catchTex.gameObject.SetActive(false);
		u.itemNum = Txt(u.GetItemWnd.transform, "ItemNum");
		u.GetItemWnd.SetActive(false);

		u.startupObj = Ui("ModeChoice", t);
		// Each listener stores its argument: the plain button calls StartGame(false), and
		// StartGameBomb calls StartGame(true) and starts disabled.
		UnityEventTools.AddBoolPersistentListener(Btn(u.startupObj.transform, "StartGame").onClick, u.StartGame, false);
		u.bombBtn = Btn(u.startupObj.transform, "StartGameBomb");
		UnityEventTools.AddBoolPersistentListener(u.bombBtn.onClick, u.StartGame, true);
		u.bombBtn.interactable = false;
		u.startupObj.SetActive(false);

		// Active, so that its Start hides it.
		GameObject exit = Ui("ExitDialog", t, typeof(ExitDialog));
		ExitDialog ed = exit.GetComponent<ExitDialog>();
		Btns(exit.transform, ed.ButtonOk, ed.ButtonCancel);
		u.exitDialog = exit;

		// Starts hidden; BuyDialog.SetDesc activates it and writes the Desc text.
		u.buyDialog = Ui("BuyDialog", t, typeof(BuyDialog));
		u.buyDialog.GetComponent<BuyDialog>().desc = Txt(u.buyDialog.transform, "Desc");
		u.buyDialog.SetActive(false);
		u.en_objs = u.cn_objs = None;
	}

	// Store: the animal carousel with its upgrade rows, the item tab and the fish tab.
	static void StorePage()
	{
		PageStore s = Page<PageStore>(PageTypes.Store);
		Transform t = s.transform;
		s.FishNum = Txt(t, "FishNum");
		Btns(t, s.CloseAnimal);
		ToggleGroup tabs = Ui("Tabs", t, typeof(ToggleGroup)).GetComponent<ToggleGroup>();
		// Both tabs are children of the store. Only the fish tab starts hidden, which matches the
		// toggles' starting states.
		GameObject animals = Ui("AnimalTab", t), coins = Ui("FishTab", t);
		coins.SetActive(false);
		// The upgrade and coin toggles also pass their new value to their tab's SetActive. When
		// SwitchToCoinTab comes on, the group turns the upgrade toggle off, which calls
		// animals.SetActive(false), and coins.SetActive(true) is called. The item toggle switches
		// no tab here.
		Tgl(tabs.transform, "SwitchToUpGradeTab", tabs, true, s.SwitchToUpGradeTab, animals.SetActive);
		Tgl(tabs.transform, "SwitchToItemTab", tabs, false, s.SwitchToItemTab);
		s.coinToggleBtn = Tgl(tabs.transform, "SwitchToCoinTab", tabs, false, s.SwitchToCoinTab, coins.SetActive);

		t = animals.transform;
		s.sr = Ui("Carousel", t, typeof(UnityEngine.UI.ScrollRect)).GetComponent<UnityEngine.UI.ScrollRect>();
		s.sr.content = Ui("Content", s.sr.transform).GetComponent<RectTransform>();
		s.itemLockIcons = new Image[12];
		// Slot 0 is the cat, and slot i from 1 on is named obstacleIds[i - 1]. Load uses the same
		// offset when it fills cc.animals from obstacles[i - 1].
		for (int i = 0; i < 12; i++)
			s.itemLockIcons[i] = Img(Ui(i == 0 ? "Cat" : obstacleIds[i - 1], s.sr.content).transform, "Lock");
		s.ok = Btn(t, "OK", s.OK);
		s.unlock = Btn(t, "Unlock", s.Unlock);
		s.priceNum = Txt(s.unlock.transform, "Price");
		Btns(t, s.Restore);
		// Six upgrade rows, Property0 to Property5, as many as PropertyInfo has value-and-cost
		// pairs.
		s.items = new ItemProperty[6];
		for (int i = 0; i < 6; i++)
		{
			ItemProperty p = s.items[i] = Ui("Property" + i, t, typeof(ItemProperty)).GetComponent<ItemProperty>();
			p.itemIcon = Img(p.transform, "Icon").transform;
			p.factorDesc = Txt(p.transform, "Desc");
			p.factorValue = Txt(p.transform, "Value");
			p.progressNum = Txt(p.transform, "Level");
			p.progressBar = Img(p.transform, "Bar");
			p.costNum = Txt(p.transform, "Cost");
			p.upgradeBtn = Btn(p.transform, "Upgrade", p.Upgrade);
		}
		s.rabbitRenderer = Obj("Rabbit", t, typeof(MeshRenderer)).GetComponent<Renderer>();
		s.hippoAni = Obj("Hippo", t, typeof(Animator)).GetComponent<Animator>();

		// The item list hangs off the store root rather than a tab and starts hidden; ItemBarObj
		// is its row template.
		s.ItemRoot = Ui("ItemRoot", s.transform);
		s.ItemRoot.SetActive(false);
		s.ItemBarObj = ShopRow();

		s.coinPriceNum = new Text[3];
		s.fishCount = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			// The listener stores i, so BuyFish0 to BuyFish2 call BuyFish(0) to BuyFish(2), each
			// beside its FishCount and Price labels.
			UnityEventTools.AddIntPersistentListener(Btn(coins.transform, "BuyFish" + i).onClick, s.BuyFish, i);
			s.fishCount[i] = Txt(coins.transform, "FishCount" + i);
			s.coinPriceNum[i] = Txt(coins.transform, "Price" + i);
		}
		s.en_objs = s.cn_objs = None;
	}

	// Item pictures, each named after its item.
	static GameObject[] Icons(Transform parent, params string[] names)
	{
		// Each image and its sprite take the same name, and the objects come back in the order the
		// names were given.
		return Array.ConvertAll(names, n =>
		{
			Image i = Img(parent, n);
			i.sprite = new Sprite(n);
			return i.gameObject;
		});
	}

	static GameObject MissionRow()
	{
		GameObject go = Prefab("Prefabs/Items/ItemMission", Ui("ItemMission", null, typeof(ItemMission), typeof(Animator)));
		ItemMission m = go.GetComponent<ItemMission>();
		Transform t = go.transform;
		m.ani = go.GetComponent<Animator>();
		m.Bg = Img(t, "Bg");
		// Row backgrounds: 0 is plain and 1 is done; three row index sprites follow.
		m.bgSprite = Sprites("RowBg", "RowBgDone");
		m.idxSprite = Sprites("Row1", "Row2", "Row3");
		m.numIcon = Img(t, "Num");
		m.checkIcon = Img(t, "Check");
		m.conditionTxt = Txt(t, "Condition");
		m.bonusRoot = Ui("Bonus", t);
		// Same GameItem code order as UiMgr's ItemList, with Fish at 0 through Sprint at 4.
		m.bonusObjs = Icons(m.bonusRoot.transform, "Fish", "Invincible", "Magnet", "Fly", "Sprint");
		m.bonusCt = Txt(m.bonusRoot.transform, "BonusCt");
		m.bonusNum = Txt(m.bonusRoot.transform, "Bonus");
		m.btn = Btn(t, "GetReward", m.GetReward);
		return go;
	}

	static GameObject RankRow()
	{
		GameObject go = Prefab("Prefabs/Items/ItemRank", Ui("ItemRank", null, typeof(ItemRank)));
		ItemRank r = go.GetComponent<ItemRank>();
		r.Crowns = Array.ConvertAll(new[] { "Crown1", "Crown2", "Crown3" }, n => Img(go.transform, n).gameObject);
		r.rankTxt = Txt(go.transform, "Rank");
		r.nameTxt = Txt(go.transform, "Name");
		r.scoreTxt = Txt(go.transform, "Score");
		return go;
	}

	static GameObject ShopRow()
	{
		GameObject go = Prefab("Prefabs/Items/ItemShopItem", Ui("ItemShopItem", null, typeof(ItemShopItem)));
		ItemShopItem r = go.GetComponent<ItemShopItem>();
		Transform t = go.transform;
		// The index is the GameItem code minus 1, Invincible at 0 through Sprint at 3, the same
		// offset ItemInGameIcon uses for its slots.
		r.icons = Icons(t, "Invincible", "Magnet", "Fly", "Sprint");
		r.desc = Txt(t, "Desc");
		r.detailedDesc = Txt(t, "Detail");
		r.itemCt = Txt(t, "Count");
		r.fishNum = Txt(t, "Price");
		r.buyBtn = Btn(t, "Buy", r.Buy);
		return go;
	}

	// The in-run item slot: the button is the slot itself (InitMe names it after its item).
	static GameObject ItemIcon()
	{
		// The Image and Button sit on the root, so the icon InitMe sets is the button's own
		// graphic. The Cooling child is the mask that the Cooling coroutine fills over it.
		GameObject go = Prefab("Prefabs/Items/ItemInGameIcon", Ui("ItemIcon", null, typeof(Image), typeof(Button), typeof(ItemInGameIcon)));
		ItemInGameIcon r = go.GetComponent<ItemInGameIcon>();
		r.icon = go.GetComponent<Image>();
		r.btn = go.GetComponent<Button>();
		UnityEventTools.AddPersistentListener(r.btn.onClick, r.OnClick);
		r.mask = Img(go.transform, "Cooling");
		r.countTxt = Txt(go.transform, "Count");
		return go;
	}
}
