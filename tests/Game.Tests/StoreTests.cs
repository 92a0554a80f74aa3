/*
 * Checks the store's animal carousel, upgrades, item and fish purchases, and the AddCatch page,
 * driving them through Play and reading buttons and texts with Flow's On and Texts. Paid actions
 * depend on AndroidJavaObject.answerPaid: left false they grant nothing, and set true they unlock.
 */
using UnityEngine;
using Xunit;
using static Flow;

/// <summary>The store, AddCatch and the paid unlock.</summary>
public class StoreTests
{
	[Fact]
	public void CarouselOkMakesCompanionUnlockUnpaidStaysLocked()
	{
		Play.Start();
		Play.Click("CloseMe", "OpenStore");
		// Two swipes left move the carousel to index 2.
		Play.Do("swipe left", "wait 2", "swipe left", "wait 2");
		Assert.Equal(2, PageStore.Me.selectIndex);
		Assert.Equal("12%", Texts("Value")[0]); // DiShu's score factor at level 1
		Play.Click("OK");
		Assert.Equal("Start, CatchNum", Play.Pages());
		// OwnedAnimal stores the owned ids, then "|" and the selected one.
		Assert.Equal("0,1,2|2", PlayerPrefs.GetString("OwnedAnimal"));
		// The score factor is the mean of the cat's 10 and the companion's 12: 22 / 2 = 11.
		Assert.Equal((10 + 12) / 2, CatInfoMgr.Me.currProperty.scoreFactor);

		Play.Click("OpenStore");
		Assert.Equal(2, PageStore.Me.selectIndex);
		Play.Do("swipe left", "wait 2");
		Assert.Equal(3, PageStore.Me.selectIndex);
		Assert.Equal("￥2", Texts("Price")[0]);
		// Unpaid, the unlock leaves the animal locked, with no OK button and no waiting overlay.
		Play.Click("Unlock");
		Play.Do("wait 0.5");
		Assert.True(On("Unlock"));
		Assert.Null(On("OK"));
		Assert.DoesNotContain("== Waiting", Screen());
		Assert.Equal("0,1,2|2", CatInfoMgr.Me.OwnedAnimals);
		// Back on an owned one: no price beside OK.
		Play.Do("swipe right", "wait 2");
		Assert.True(On("OK"));
		Assert.Empty(Texts("Price"));
	}

	[Fact]
	public void UpgradeSpendsFishRaisesLevelSavesAndChangesProperties()
	{
		Play.Start();
		Play.Click("SingIn", "CloseMe", "OpenStore");
		// After sign-in's 20 fish, level 1 gives 10% and costs 10 to raise.
		Assert.Equal(new[] { "10%", "1/5", "10" }, new[] { Texts("Value")[0], Texts("Level")[0], Texts("Cost")[0] });
		Play.Click("Upgrade");
		Assert.Equal(10, CatInfoMgr.Me.fishCoin);
		Assert.Equal("10", Texts("FishNum")[0]);
		Assert.Equal(new[] { "20%", "2/5", "100" }, new[] { Texts("Value")[0], Texts("Level")[0], Texts("Cost")[0] });
		Assert.False(On("Upgrade")); // the next level costs 100
		Assert.Equal(2, DBMgr.Me.obstacleInfoDic["Cat"].scoreEnhanceLv);
		// Levels are saved as one list, with the cat's level first.
		Assert.Equal("2,1,1,1,1,1", PlayerPrefs.GetString("CatEnhanceLv"));
		Play.Click("CloseAnimal");
		Assert.Equal(20, CatInfoMgr.Me.currProperty.scoreFactor);
	}

	[Fact]
	public void ItemBuySpendsFishIntoStockFishBuyUnpaidGivesNone()
	{
		Play.Start();
		Play.Click("SingIn", "CloseMe", "OpenStore", "SwitchToItemTab");
		Assert.Equal(new[] { "50", "30", "40", "20" }, Texts("Price"));
		Play.Click("Buy"); // the only one 20 fish buy: Sprint
		Assert.Equal(0, CatInfoMgr.Me.fishCoin);
		// Sprint is the fourth slot.
		Assert.Equal(new[] { 0, 0, 0, 1 }, CatInfoMgr.Me.ItemCtList);
		Assert.Equal("0,0,0,1", PlayerPrefs.GetString("ic"));
		Assert.Equal("x1", Texts("Count")[3]);
		Assert.False(On("Buy"));

		// Unpaid, buying fish gives none.
		Play.Click("SwitchToCoinTab", "BuyFish0");
		Play.Do("wait 1");
		Assert.Equal(0, CatInfoMgr.Me.fishCoin);
		Assert.Equal("0", Texts("FishNum")[0]);
	}

	[Fact]
	public void AddCatchThreeForTenFishOffBelowTenAddFishOpensStore()
	{
		Play.Start();
		Play.Click("CloseMe", "OpenAddCatch");
		// With no fish, the buy is off; after sign-in's 20, each buy adds 3 catches for 10 fish: 5
		// + 3 + 3 = 11, leaving 0.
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
		// AddFish opens the store on its coin tab over AddCatch.
		Assert.Equal("Store, AddCatch, Start, CatchNum", Play.Pages());
		Assert.Contains("[SwitchToCoinTab] on", Screen());
	}

	[Fact]
	public void Purchases_PaidAnswerUnlocksTheAnimal()
	{
		Play.Start();
		AndroidJavaObject.answerPaid = true;
		Play.Click("CloseMe", "OpenStore");
		Play.Do("swipe left", "wait 2", "swipe left", "wait 2", "swipe left", "wait 2");
		Play.Click("Unlock");
		Play.Do("wait 0.5");
		Assert.True(On("OK"));
		Assert.Null(On("Unlock"));
		// A paid unlock owns the animal with none selected until OK selects it.
		Assert.Equal("0,1,2,3|", PlayerPrefs.GetString("OwnedAnimal"));
		Play.Click("OK");
		Assert.Equal("0,1,2,3|3", CatInfoMgr.Me.OwnedAnimals);
		Assert.Equal((10 + 13) / 2, CatInfoMgr.Me.currProperty.scoreFactor); // YangTuo: 13%
	}
}
