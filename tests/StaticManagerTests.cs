/*
 * Checks StaticManager's static state directly: per-level enemy quotas, that getInstance leaves
 * already set values alone, the save and reload of weapon info through PlayerPrefs, and the shop
 * gun's turn rate.
 */
using UnityEngine;
using Xunit;

public class StaticManagerTests : GameTest
{
	[Fact]
	public void LevelQuotasSumToTheEnemyCountAndOtherLevelsGetFifteen()
	{
		// At level 6 the seven quotas add up to 14+8+2+0+1+0+0 = 25, matching numEnemy; level 21
		// is expected to get 15 enemies with 5 beasts.
		StaticManager.level = 6;
		structNumberEnemy n = StaticManager.getEnemyBeastInLevel();
		Assert.Equal(new[] { 14, 8, 2, 0, 1, 0, 0 }, new[] { n.numBeast, n.numNormalZombie, n.numFastZombie, n.numAxeZombie, n.numEnemyRobot, n.numEnemyM1, n.numEnemyM2 });
		Assert.Equal(25, StaticManager.numEnemy);
		StaticManager.level = 21;
		Assert.Equal(5, StaticManager.getEnemyBeastInLevel().numBeast);
		Assert.Equal(15, StaticManager.numEnemy);
	}

	[Fact]
	public void OnlyTheFirstGetInstanceSetsUpTheGame()
	{
		StaticManager.level = 3;
		StaticManager.coins = 123;
		StaticManager.getInstance();
		Assert.Equal(3, StaticManager.level);
		Assert.Equal(123, StaticManager.coins);
	}

	[Fact]
	public void WeaponInfoHasFirstRunDefaultsAndReadsBackWhatWasSaved()
	{
		StaticManager.getInfoWeapons();
		Assert.Equal(new[] { 1600, 200, 30, 1 }, new[] { StaticManager.HP, StaticManager.numBulletPistol, StaticManager.numBulletAka47, StaticManager.numGrenade });
		Assert.False(StaticManager.hasAK47);
		StaticManager.HP = 700;
		StaticManager.numBulletShotGun = 12;
		// After saving, the fields are zeroed so getInfoWeapons must restore 700 and 12 from
		// prefs, and the Ak47 pref must set hasAK47.
		StaticManager.setInfoWeapons();
		StaticManager.HP = 0;
		StaticManager.numBulletShotGun = 0;
		PlayerPrefs.SetInt("Ak47", 1);
		StaticManager.getInfoWeapons();
		Assert.Equal(700, StaticManager.HP);
		Assert.Equal(12, StaticManager.numBulletShotGun);
		Assert.True(StaticManager.hasAK47);
	}

	[Fact]
	public void ShopGunModelTurnsTwentyDegreesASecond()
	{
		Application.LoadLevel("shop");
		Engine.Frame();
		Transform gun = GameObject.Find("GunModel").transform;
		float before = gun.eulerAngles.y;
		Engine.Run(1);
		Assert.Equal(20f, gun.eulerAngles.y - before, 2);
	}
}
