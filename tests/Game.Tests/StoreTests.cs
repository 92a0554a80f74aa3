using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Flow;

/// <summary>Jobs 13-16 (store, AddCatch) and the store's prices, ownership and paid purchases.</summary>
public class StoreTests
{
	[Fact]
	public void Job13_CarouselOkMakesCompanionUnlockUnpaidStaysLocked()
	{
		Play.Start();
		Play.Click("CloseMe", "OpenStore");
		Play.Do("swipe left", "wait 2", "swipe left", "wait 2");
		Assert.Equal(2, PageStore.Me.selectIndex);
		Assert.Equal("12%", Texts("Value")[0]); // DiShu's score factor at level 1
		Play.Click("OK");
		Assert.Equal("Start, CatchNum", Play.Pages());
		Assert.Equal("0,1,2|2", PlayerPrefs.GetString("OwnedAnimal"));
		Assert.Equal((10 + 12) / 2, CatInfoMgr.Me.currProperty.scoreFactor);

		Play.Click("OpenStore");
		Assert.Equal(2, PageStore.Me.selectIndex);
		Play.Do("swipe left", "wait 2");
		Assert.Equal(3, PageStore.Me.selectIndex);
		Play.Click("Unlock");
		Play.Do("wait 0.5");
		Assert.True(On("Unlock"));
		Assert.Null(On("OK"));
		Assert.DoesNotContain("== Waiting", Screen());
		Assert.Equal("0,1,2|2", CatInfoMgr.Me.OwnedAnimals);
	}

	[Fact]
	public void Job14_UpgradeSpendsFishRaisesLevelSavesAndChangesProperties()
	{
		Play.Start();
		Play.Click("SingIn", "CloseMe", "OpenStore");
		Assert.Equal(new[] { "10%", "1/5", "10" }, new[] { Texts("Value")[0], Texts("Level")[0], Texts("Cost")[0] });
		Play.Click("Upgrade");
		Assert.Equal(10, CatInfoMgr.Me.fishCoin);
		Assert.Equal("10", Texts("FishNum")[0]);
		Assert.Equal(new[] { "20%", "2/5", "100" }, new[] { Texts("Value")[0], Texts("Level")[0], Texts("Cost")[0] });
		Assert.False(On("Upgrade")); // the next level costs 100
		Assert.Equal(2, DBMgr.Me.obstacleInfoDic["Cat"].scoreEnhanceLv);
		Assert.Equal("2,1,1,1,1,1", PlayerPrefs.GetString("CatEnhanceLv"));
		Play.Click("CloseAnimal");
		Assert.Equal(20, CatInfoMgr.Me.currProperty.scoreFactor);
	}

	[Fact]
	public void Job15_ItemBuySpendsFishIntoStockFishBuyUnpaidGivesNone()
	{
		Play.Start();
		Play.Click("SingIn", "CloseMe", "OpenStore", "SwitchToItemTab");
		Assert.Equal(new[] { "50", "30", "40", "20" }, Texts("Price"));
		Play.Click("Buy"); // the only one 20 fish buy: Sprint
		Assert.Equal(0, CatInfoMgr.Me.fishCoin);
		Assert.Equal(new[] { 0, 0, 0, 1 }, CatInfoMgr.Me.ItemCtList);
		Assert.Equal("0,0,0,1", PlayerPrefs.GetString("ic"));
		Assert.Equal("x1", Texts("Count")[3]);
		Assert.False(On("Buy"));

		Play.Click("SwitchToCoinTab", "BuyFish0");
		Play.Do("wait 1");
		Assert.Equal(0, CatInfoMgr.Me.fishCoin);
		Assert.Equal("0", Texts("FishNum")[0]);
	}

	[Fact]
	public void Job16_AddCatchThreeForTenFishOffBelowTenAddFishOpensStore()
	{
		Play.Start();
		Play.Click("CloseMe", "OpenAddCatch");
		Assert.False(On("AddCatchByFish"));
		Play.Click("CloseWindow", "OpenSignIn", "SingIn", "CloseMe", "OpenAddCatch");
		Play.Click("AddCatchByFish");
		Assert.True(On("AddCatchByFish"));
		Play.Click("AddCatchByFish");
		Assert.Equal(11, CatInfoMgr.Me.CatchNum);
		Assert.Equal(0, CatInfoMgr.Me.fishCoin);
		Assert.Equal("11", Texts("CatchNum")[0]);
		Assert.False(On("AddCatchByFish"));
		Play.Click("AddFish");
		Assert.Equal("Store, AddCatch, Start, CatchNum", Play.Pages());
		Assert.Contains("[SwitchToCoinTab] on", Screen());
	}

	[Fact]
	public void Store_UnlockPricesAndOwnedVersusLockedButtons()
	{
		Play.Start();
		CatInfoMgr.Me.fishCoin = 1000;
		Play.Click("CloseMe", "OpenStore");
		var seen = new List<string>();
		for (int i = 0; i < 12; i++)
		{
			Assert.Equal(i, PageStore.Me.selectIndex);
			// owned: OK and upgrades on; locked: Unlock, its price, upgrades off
			seen.Add(On("OK") == true ? "OK" + On("Upgrade") : Texts("Price")[0] + On("Unlock") + On("Upgrade"));
			Play.Do("swipe left", "wait 2");
		}
		Assert.Equal("OKTrue OKTrue OKTrue ￥2TrueFalse ￥2TrueFalse ￥4TrueFalse ￥4TrueFalse ￥6TrueFalse ￥6TrueFalse ￥8TrueFalse ￥8TrueFalse ￥10TrueFalse",
			string.Join(" ", seen));
	}

	[Fact]
	public void Purchases_PaidAnswerUnlocksTheAnimalAndGivesTheFish()
	{
		Play.Start();
		AndroidJavaObject.answerPaid = true;
		Play.Click("CloseMe", "OpenStore");
		Play.Do("swipe left", "wait 2", "swipe left", "wait 2", "swipe left", "wait 2");
		Play.Click("Unlock");
		Play.Do("wait 0.5");
		Assert.True(On("OK"));
		Assert.Null(On("Unlock"));
		Assert.Equal("0,1,2,3|", PlayerPrefs.GetString("OwnedAnimal"));
		Play.Click("OK");
		Assert.Equal("0,1,2,3|3", CatInfoMgr.Me.OwnedAnimals);
		Assert.Equal((10 + 13) / 2, CatInfoMgr.Me.currProperty.scoreFactor); // YangTuo: 13%

		Play.Click("OpenStore", "SwitchToCoinTab", "BuyFish0");
		Play.Do("wait 0.5");
		Play.Click("BuyFish2");
		Play.Do("wait 1");
		Assert.Equal(40 + 240, CatInfoMgr.Me.fishCoin);
		Assert.Equal(280, PlayerPrefs.GetInt("fishCoin"));
		Assert.Equal("280", Texts("FishNum")[0]);
	}
}
