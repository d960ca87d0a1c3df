/*
 * Drives the coin-pack purchase flow through scripted commands and checks the toast, the coin
 * total and whether the shop panel is shown. Store.answersPaid picks the store's answer. Left
 * unset, the tests expect the failure toast and unchanged coins; set, a 5000 pack should lift the
 * first-run 25000 to 30000.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PurchaseTests : GameTest
{
	[Fact]
	public void AnUnpaidPackReportsFailureOnTheMapAndShopScreensAndCloseHidesThePanel()
	{
		Do("call play", "call buyCoins", "call buy 5000");
		Assert.Equal("IAP falied !", Text("Canvas/ImageToast/Text"));
		Assert.Equal(25000, StaticManager.coins);
		Do("call close");
		Assert.False(Shown("Canvas/Shop"));
		Do("call race", "wait 0.1", "click Button 0", "call buyCoins", "call buy 5000");
		Assert.Equal("IAP falied !", Text("Canvas/ImageToast/Text"));
		Assert.Equal("Coins : 25000", Text("Canvas/TextCoins"));
	}

	[Fact]
	public void APaidPackCreditsSavesAndShowsTheCoins()
	{
		Store.answersPaid = true;
		Do("call play", "call buyCoins", "call buy 5000");
		Assert.Equal(30000, PlayerPrefs.GetInt("coins"));
		Assert.Equal("coins : 30000", Text("Canvas/TextCoins/Image/Text"));
		Assert.Equal("+5000 coins !", Text("Canvas/ImageToast/Text"));
	}

	[Fact]
	public void TheShopInALevelStopsTheClockUntilClosed()
	{
		ToLevel();
		// With zero coins, incHP is expected to open the shop rather than buy.
		StaticManager.coins = 0;
		Do("call incHP");
		Assert.True(Shown("Canvas/Shop"));
		Assert.Equal(0, Time.timeScale);
		Do("call buy 5000");
		Assert.Equal("IAP falied !", Text("Canvas/Hub/TextToast"));
		Do("call close");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Shown("Canvas/Shop"));
	}
}
