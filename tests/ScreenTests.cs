/*
 * Walks the menu, map, level-select and shop screens with command strings and asserts on the scene
 * name, which objects are shown, UI text and saved prefs. Tests expect to begin on the menu with
 * the first-run balance of 25000 coins, and most expected prices and totals are derived from it.
 * ToShop reaches the shop from the menu or map screen and is used before any shop command.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
	/// <summary>
	/// Coin label on the map screen, read as Coins:N; the shop's label at Canvas/TextCoins reads
	/// Coins : N.
	/// </summary>
	const string Coins = "Canvas/TextCoins/Image/Text";

	[Fact]
	public void MenuPlayOpensTheMapScreenWithFirstRunCoins()
	{
		Do("call play");
		Assert.Equal("selectmap", Engine.scene);
		Assert.Equal("Coins:25000", Text(Coins));
	}

	[Fact]
	public void MapBrowsingStopsAtTheEndsAndShowsPriceLockAndMap()
	{
		Do("call play", "call prevMap");
		Assert.Equal(0, StaticManager.currentMapIndex);
		Assert.False(Shown("Canvas/UnLock"));
		// Five nextMap calls from index 0 stop at 4, where map5's lock price and map5 alone are
		// shown.
		Do("call nextMap", "call nextMap", "call nextMap", "call nextMap", "call nextMap");
		Assert.Equal(4, StaticManager.currentMapIndex);
		Assert.Equal("68000 coins", Text("Canvas/UnLock/TextPrice"));
		Assert.True(Shown("Canvas/UnLock"));
		Assert.Equal(new[] { false, false, false, false, true }, Enumerable.Range(1, 5).Select(i => Shown("Canvas/MapScroll/map" + i)));
	}

	[Fact]
	public void UnlockingAMapAsksThenPaysSavesAndHidesTheButton()
	{
		// The map at index 1 costs 15000, so 25000 leaves the 10000 checked below, and the unlock
		// is saved as Map1 = 1.
		Do("call play", "call nextMap", "call unLockMap");
		Assert.True(Shown("Canvas/ImageBoxQuestion"));
		Do("call no");
		Assert.False(Shown("Canvas/ImageBoxQuestion"));
		Do("call unLockMap", "call yes");
		Assert.Equal("Coins:10000", Text(Coins));
		Assert.Equal(10000, PlayerPrefs.GetInt("coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("Map1"));
		Assert.False(Shown("Canvas/UnLock"));
	}

	[Fact]
	public void UnlockingWithTooFewCoinsToastsAndOpensTheShopPanel()
	{
		// Index 3's price is more than 25000, so the coins and the lock stay as they were.
		Do("call play", "call nextMap", "call nextMap", "call nextMap", "call unLockMap", "call yes");
		Assert.Equal("You have not engough coins!", Text("Canvas/ImageToast/Text"));
		Assert.True(Shown("Canvas/Shop"));
		Assert.Equal(25000, StaticManager.coins);
		Assert.True(Shown("Canvas/UnLock"));
	}

	[Fact]
	public void RaceOnALockedMapToastsForFourSecondsAndOnAnUnlockedOneOpensTheLevels()
	{
		Do("call play", "call nextMap", "call race");
		Assert.Equal("This map is locked", Text("Canvas/ImageToast/Text"));
		// The locked-map toast is still shown at 3.9 s and gone at 4.0 s.
		Do("wait 3.9");
		Assert.True(Shown("Canvas/ImageToast"));
		Do("wait 0.1");
		Assert.False(Shown("Canvas/ImageToast"));
		// On the unlocked first map the level screen loads between 0.06 s and 0.1 s after race.
		Do("call prevMap", "call race", "wait 0.06");
		Assert.Equal("selectmap", Engine.scene);
		Do("wait 0.04");
		Assert.Equal("selectlevel", Engine.scene);
	}

	[Fact]
	public void MapScreenOpensSettingAndShopAndGoesBackAfterAnAd()
	{
		Do("call play", "call setting", "call buyCoins");
		Assert.True(Shown("Canvas/Setting"));
		Assert.True(Shown("Canvas/Shop"));
		Do("call back");
		Assert.Equal("menu", Engine.scene);
		Assert.Contains("ad shown", log);
		Do("call play", "key Escape");
		Assert.Equal("menu", Engine.scene);
	}

	[Fact]
	public void BuyCoinsButtonPulsesBetweenItsBounds()
	{
		Do("call play");
		Transform button = At("Canvas/ButtonBuyCoins");
		// low and high start outside the 0.8 to 1.1 range, so 300 sampled frames narrow them to
		// the smallest and largest scale reached; the asserts compare to three decimals.
		float low = 2, high = 0;
		for (int i = 0; i < 300; i++)
		{
			Engine.Frame();
			low = System.Math.Min(low, button.localScale.x);
			high = System.Math.Max(high, button.localScale.x);
		}
		Assert.Equal(0.8f, low, 3);
		Assert.Equal(1.1f, high, 3);
	}

	[Fact]
	public void LevelScreenUnlocksSavedLevelsAndOpensTheShopForOne()
	{
		// levelPass0 = 3 is expected to unlock up to Button 2 and lock Button 3; a click on the
		// locked one stays on the level screen, while Button 2 opens the shop as Level 3.
		PlayerPrefs.SetInt("levelPass0", 3);
		Do("call play", "call race", "wait 0.1");
		Assert.True(Shown("Canvas/Panel/Button 2/Text") && !Shown("Canvas/Panel/Button 2/Lock"));
		Assert.True(Shown("Canvas/Panel/Button 3/Lock") && !Shown("Canvas/Panel/Button 3/Text"));
		Do("click Button 3");
		Assert.Equal("selectlevel", Engine.scene);
		Do("click Button 2");
		Assert.Equal("shop", Engine.scene);
		Assert.Equal("Level 3", Text("Canvas/TextLevel"));
	}

	[Fact]
	public void LevelScreenGoesBackByButtonAndEscapeAndOnByNextScene()
	{
		Do("call play", "call race", "wait 0.1", "call back");
		Assert.Equal("selectmap", Engine.scene);
		Do("call race", "wait 0.1", "key Escape");
		Assert.Equal("selectmap", Engine.scene);
		Do("call race", "wait 0.1", "call nextScene");
		Assert.Equal("shop", Engine.scene);
	}

	[Fact]
	public void ShopOpensOnTheSavedStateWithAZeroHpShownAs360()
	{
		// A saved HP of 0 is expected to show and be saved as 360, and the bar scale 0.225 is
		// 360/1600.
		PlayerPrefs.SetInt("HP", 0);
		PlayerPrefs.SetInt("Ak47", 1);
		PlayerPrefs.SetInt("numBulletPistol", 77);
		ToShop();
		Assert.Equal("HP : 360/1600", Text("Canvas/TextHP"));
		Assert.Equal(0.225f, At("Canvas/ImageHP/Image").localScale.x, 3);
		Assert.Equal(360, PlayerPrefs.GetInt("HP"));
		Assert.Equal("Coins : 25000", Text("Canvas/TextCoins"));
		Assert.Equal("77", Text("Canvas/textNumBulletPistol"));
		Assert.True(Shown("Canvas/buttonBuyBulletAka47") && !Shown("Canvas/buttonBuyAka47"));
		Assert.True(Shown("Canvas/buttonBuyMa41") && !Shown("Canvas/buttonBuyBulletMa41"));
	}

	/// <summary>
	/// Each row gives the command, price, pref key, label suffix and the count after one buy, e.g.
	/// pistol ammo 200 + 30 = 230 for 300 coins.
	/// </summary>
	[Theory]
	[InlineData("buyPistolBullet", 300, "numBulletPistol", "textNumBulletPistol", 230)]
	[InlineData("buyAka47RDBullet", 400, "numBulletAka47", "textNumBulletAka47", 70)]
	[InlineData("buyM4a1Bullet", 420, "numBulletM4a1", "textNumBulletMa41", 90)]
	[InlineData("buyShotGunBullet", 380, "numBulletShotGun", "textNumBulletShotGun", 10)]
	[InlineData("buySniperBullet", 400, "numBulletSniper", "textNumBulletSniper", 12)]
	[InlineData("buyRPGBullet", 800, "numMissile", "textNumBulletRPG", 2)]
	[InlineData("buyFirstAidKit", 1000, "numEmergency", "textNumFirstAidKit", 2)]
	[InlineData("buyGrenade", 1000, "numGrenade", "textGrenade", 2)]
	public void ShopSupplyPurchaseChargesSavesAndRefreshes(string buy, int price, string key, string text, int count)
	{
		ToShop();
		Do("call " + buy);
		Assert.Equal(25000 - price, PlayerPrefs.GetInt("coins"));
		Assert.EndsWith("" + (25000 - price), Text("Canvas/TextCoins"));
		Assert.Equal(count, PlayerPrefs.GetInt(key));
		Assert.Equal("" + count, Text("Canvas/" + text));
	}

	[Theory]
	[InlineData("buyAka47", 15000, "Ak47", "Aka47")]
	[InlineData("buyM4a1", 18000, "M4a1", "Ma41")]
	[InlineData("buyShotGun", 20000, "ShotGun", "ShotGun")]
	[InlineData("buyAwpSniper", 25000, "AwpSniper", "Sniper")]
	[InlineData("buyRPG", 40000, "RPG", "RPG")]
	public void ShopGunPurchaseChargesOnceAndSwapsToTheAmmoButton(string buy, int price, string key, string button)
	{
		ToShop();
		// 50000 covers every listed price, so the second identical call can only fail because the
		// gun is owned; one deduction and the you had toast show that.
		StaticManager.coins = 50000;
		Do("call " + buy, "call " + buy);
		Assert.Equal(50000 - price, StaticManager.coins);
		Assert.Equal(1, PlayerPrefs.GetInt(key));
		Assert.StartsWith("you had", Text("Canvas/ImageToast/Text"));
		Assert.True(Shown("Canvas/buttonBuyBullet" + button) && !Shown("Canvas/buttonBuy" + button));
	}

	[Fact]
	public void ShopWithTooFewCoinsToastsOpensThePanelAndTheToastGoesAfterThreeSeconds()
	{
		ToShop();
		// 100 coins is below the 1000 first-aid price, so numEmergency keeps its default 1.
		StaticManager.coins = 100;
		Do("call buyFirstAidKit");
		Assert.Equal("you have not engouh coins", Text("Canvas/ImageToast/Text"));
		Assert.True(Shown("Canvas/Shop"));
		Assert.Equal(1, StaticManager.numEmergency);
		Do("wait 2.9");
		Assert.True(Shown("Canvas/ImageToast"));
		Do("wait 0.2");
		Assert.False(Shown("Canvas/ImageToast"));
	}

	[Fact]
	public void ShopPlayShowsLoadingThenLoadsTheMapsScene()
	{
		// Map2 unlocked and selected by two nextMap calls makes the shop's play load scene3, a
		// frame after the loading image appears.
		PlayerPrefs.SetInt("Map2", 1);
		Do("call play", "call nextMap", "call nextMap");
		ToShop();
		Script<ShopActionScript>().play();
		Assert.True(Shown("Canvas/ImageLoading"));
		Engine.Frame();
		Assert.Equal("scene3", Engine.scene);
	}

	[Fact]
	public void ShopBackShowsAnAdAndReturnsToTheLevels()
	{
		ToShop();
		Do("call backToLevelScreen");
		Assert.Contains("ad shown", log);
		Assert.Equal("selectlevel", Engine.scene);
	}

	[Fact]
	public void ShopGunModelLoopsItsIdleClip()
	{
		ToShop();
		Animation model = GameObject.Find("GunModel").GetComponent<Animation>();
		Assert.Equal("idle", model.current);
		Assert.Equal(WrapMode.Loop, model["idle"].wrapMode);
	}

	[Fact]
	public void ARestartReadsBackCoinsUnlockedMapsAndBoughtGuns()
	{
		string file = Path.GetTempFileName();
		Restart(file);
		StaticManager.coins = 50000;
		// Restart gets the same file both times so the second session reads what the first saved:
		// 50000 minus 15000 for map 1 and 15000 for the Ak47 leaves 20000.
		Do("call play", "call nextMap", "call unLockMap", "call yes", "call race", "wait 0.1", "click Button 0", "call buyAka47");
		Restart(file);
		Do("call play", "call nextMap");
		Assert.Equal("Coins:20000", Text(Coins));
		Assert.False(Shown("Canvas/UnLock"));
		ToShop();
		Assert.False(Shown("Canvas/buttonBuyAka47"));
		File.Delete(file);
	}

	/// <summary>
	/// race opens the level screen, 0.1 s lets the scene change finish, and Button 0 picks the
	/// first level, which leads to the shop.
	/// </summary>
	static void ToShop()
	{
		if (Engine.scene == "menu") Do("call play");
		Do("call race", "wait 0.1", "click Button 0");
	}
}
