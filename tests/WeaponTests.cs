/*
 * Plays weapons inside a level and checks fire rates, damage, ammo and hub text. Slots as used
 * here: 0 knife, 1 pistol, 2 Ak47, 3 M4a1, 4 shotgun, 6 RPG, 7 grenade. Shots are counted from
 * sound messages in the test log, and the ammo label reads magazine | reserve.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests : GameTest
{
	const string Ammo = "Canvas/Hub/Bullet/Text";

	/// <summary>Into a level holding the slot, after its draw, with nobody spawning.</summary>
	static void Holding(int slot)
	{
		// The slot is set before ToLevel so the level opens on it; stopping spawns leaves only
		// placed enemies, and 1.6 s outlasts the draw.
		WeaponManager.currentIndexWeapon = slot;
		ToLevel();
		StopSpawning();
		Do("wait 1.6");
	}

	[Fact]
	public void SwitchingGoesToTheNextOwnedSlotAndWrapsButNotDuringADraw()
	{
		PlayerPrefs.SetInt("M4a1", 1);
		PlayerPrefs.SetInt("RPG", 1);
		// Owning M4a1 and RPG with no grenades, switching from the knife visits 1, 3 and 6 then
		// wraps to 0; a tap during a draw leaves the slot unchanged.
		PlayerPrefs.SetInt("numGrenade", 0);
		Holding(0);
		Do("tap switch");
		// Pistol: the default 200 bullets as a 50-round magazine and a 150 reserve.
		Assert.Equal("50 | 150", Text(Ammo));
		Do("tap switch");
		Assert.Equal(1, WeaponManager.currentIndexWeapon);
		Do("wait 1.6", "tap switch");
		Assert.Equal("40 | 0", Text(Ammo));
		Do("wait 1.6", "tap switch");
		Assert.Equal(6, WeaponManager.currentIndexWeapon);
		Do("tap switch");
		Assert.Equal(0, WeaponManager.currentIndexWeapon);
	}

	[Fact]
	public void PistolFiresEveryThreeTenthsAndAHitDamagesWithBlood()
	{
		Holding(1);
		GameObject enemy = Enemy(0, 5);
		// One 0.1 s hold is one shot, 100 health to 50; 0.9 s more makes four shots in all, so 46
		// in the magazine and 196 total.
		Do("hold fire 0.1");
		Assert.Equal(50, enemy.GetComponent<EnemyDamage>().health);
		Assert.Contains(ObjectPooler.SharedInstance.pooledObjects, g => g.tag == "Blood" && g.activeSelf);
		Do("hold fire 0.9");
		Assert.Equal(4, Count("sound soundFire"));
		Assert.Equal("46 | 150", Text(Ammo));
		Assert.Equal(196, StaticManager.numBulletPistol);
		Assert.Equal("Enemy : 4", Text("Canvas/Hub/TextEnemy"));
		// With every blood effect in use and none to spare, a hit still lands.
		Do("wait 0.3");
		ObjectPooler.SharedInstance.itemsToPool.ForEach(i => i.shouldExpand = false);
		ObjectPooler.SharedInstance.pooledObjects.FindAll(g => g.tag == "Blood").ForEach(g => g.SetActive(true));
		enemy = Enemy(0, 5);
		Do("hold fire 0.1");
		Assert.Equal(50, enemy.GetComponent<EnemyDamage>().health);
	}

	[Theory]
	[InlineData(2, "Ak47", "numBulletAka47", 30)]
	[InlineData(3, "M4a1", "numBulletM4a1", 40)]
	public void RiflesFireEveryTenthWhileHeldWithRecoilThatDrains(int slot, string gun, string total, int magazine)
	{
		PlayerPrefs.SetInt(gun, 1);
		Holding(slot);
		// One second at one shot per 0.1 s gives 8 to 10 shots; the default stock fits in the
		// magazine, so the reserve reads 0, and the total is read by reflection from the row's
		// field name.
		Do("hold fire 1");
		int shots = Count("sound soundFire");
		Assert.InRange(shots, 8, 10);
		Assert.Equal((magazine - shots) + " | 0", Text(Ammo));
		Assert.Equal(magazine - shots, typeof(StaticManager).GetField(total).GetValue(null));
		Assert.True(CNMouseLook.fireRateValue > 0);
		Do("wait 0.5");
		Assert.True(CNMouseLook.fireRateValue <= 0);
	}

	[Fact]
	public void ShotgunFiresFivePelletsThenWaitsTwoSeconds()
	{
		PlayerPrefs.SetInt("ShotGun", 1);
		WeaponManager.currentIndexWeapon = 4;
		ToLevel();
		StopSpawning();
		// Fire held during the draw does nothing.
		Do("hold fire 0.5", "wait 1.1");
		Assert.Equal(0, Count("sound soundFire"));
		// From 300 health, a 50 remainder is five pellets of 50 from one shot in the 1.9 s hold;
		// the next shot, after the two-second wait, kills.
		GameObject enemy = Enemy(0, 3);
		enemy.GetComponent<EnemyDamage>().health = 300;
		Do("hold fire 1.9");
		Assert.Equal(50, enemy.GetComponent<EnemyDamage>().health);
		Assert.Equal("4 | 0", Text(Ammo));
		Assert.Equal(4, StaticManager.numBulletShotGun);
		Do("hold fire 0.2");
		Assert.True(enemy == null);
		Assert.Equal("Enemy : 4", Text("Canvas/Hub/TextEnemy"));
	}

	[Fact]
	public void AnEmptyMagazineReloadsFromTheReserveAndAnEmptyReserveClicks()
	{
		PlayerPrefs.SetInt("Ak47", 1);
		// 130 bullets show as 50 | 80; a reload landing between 2.9 and 3.1 s gives 50 | 30, the
		// next gives 30 | 0, and firing empty then plays soundEmpty.
		PlayerPrefs.SetInt("numBulletAka47", 130);
		Holding(2);
		Assert.Equal("50 | 80", Text(Ammo));
		EmptyMagazine();
		Assert.Equal("0 | 80", Text(Ammo));
		Do("hold fire 0.02", "wait 2.9");
		Assert.Equal("0 | 80", Text(Ammo));
		Do("wait 0.2");
		Assert.Equal("50 | 30", Text(Ammo));
		EmptyMagazine();
		Do("hold fire 0.02", "wait 3.1");
		Assert.Equal("30 | 0", Text(Ammo));
		EmptyMagazine();
		Do("hold fire 0.1");
		Assert.Contains("sound soundEmpty", log);
	}

	static void EmptyMagazine()
	{
		while (!Text(Ammo).StartsWith("0 |")) Do("hold fire 0.1");
	}

	[Fact]
	public void KnifeSwingsAboutOnceASecondAndReachesOnlyThreeUnits()
	{
		Holding(0);
		GameObject far = Enemy(0, 5);
		// Two swings in 1.5 s; the enemy 5 away keeps 100 health, while one 2.5 away is killed.
		Do("hold fire 1.5", "wait 1");
		Assert.Equal(2, Count("sound soundAxeSlash"));
		Assert.Equal(100, far.GetComponent<EnemyDamage>().health);
		GameObject near = Enemy(0, 2.5f);
		Do("hold fire 0.6");
		Assert.True(near == null);
	}

	[Fact]
	public void AGrenadeIsThrownOncePerPressExplodesLaterAndTheLastOneSwitchesAway()
	{
		PlayerPrefs.SetInt("numGrenade", 2);
		Holding(7);
		Do("hold fire 0.5");
		// One press throws a single grenade past z = 1; the count drops to 1, it explodes before
		// 1.7 s, and throwing the last switches to slot 0.
		GameObject grenade = GameObject.Find("Grenade(Clone)");
		Assert.Single(Engine.objects, g => g.name == "Grenade(Clone)");
		Assert.True(grenade.transform.position.z > 1);
		Do("wait 0.2");
		Assert.Equal(1, StaticManager.numGrenade);
		Assert.Equal("1", Text(Ammo));
		Do("wait 1.5");
		Assert.True(grenade == null);
		Assert.NotNull(GameObject.Find("GrenadeExplosion(Clone)"));
		Do("tap fire", "wait 0.7");
		Assert.Equal(0, WeaponManager.currentIndexWeapon);
	}

	[Fact]
	public void ARocketFliesOncePerReloadAndItsBlastDamagesWhatIsNear()
	{
		PlayerPrefs.SetInt("RPG", 1);
		Holding(6);
		// The rocket flies at 20 along z; its blast kills the target and the enemy 1.5 beside it
		// but spares the one 6 away and the player's HP. A second immediate Fire adds no rocket,
		// and one 0.5 s later does.
		GameObject hit = Enemy(0, 6), beside = Enemy(1.5f, 6), away = Enemy(6, 6);
		Do("call Fire", "call Fire");
		GameObject rocket = Engine.objects.Single(g => g.name == "Rocket(Clone)");
		Assert.Equal(20f, rocket.GetComponent<Rigidbody>().velocity.z);
		Do("wait 0.4");
		Assert.True(hit == null && beside == null);
		Assert.Equal(100, away.GetComponent<EnemyDamage>().health);
		Assert.Contains(ObjectPooler.SharedInstance.pooledObjects, g => g.tag == "Explosion" && g.activeSelf);
		Assert.Equal("1600/1600", Text("Canvas/Hub/HP/Text"));
		Do("wait 0.1", "call Fire");
		Assert.Equal(2, Engine.objects.Count(g => g.name == "Rocket(Clone)"));
	}

	[Fact]
	public void AmmoBoughtInALevelGoesToTheHeldWeaponOrOpensTheShop()
	{
		Holding(1);
		Do("call incAmmo");
		// incAmmo on the pistol: 25000 - 300 = 24700 coins, 200 + 30 = 230 saved, reserve 150 to
		// 180.
		Assert.Equal("24700", Text("Canvas/Hub/Money/Text"));
		Assert.Equal(230, PlayerPrefs.GetInt("numBulletPistol"));
		Assert.Equal("+ 30 Pistol bullet!", Text("Canvas/Hub/TextToast"));
		Assert.Equal("50 | 180", Text(Ammo));
		StaticManager.coins = 100;
		Do("call incAmmo");
		Assert.True(Shown("Canvas/Shop"));
	}

	[Fact]
	public void BuyingAGrenadeInALevelAddsAGrenade()
	{
		// On the grenade slot, incAmmo adds one grenade, 1 to 2, and leaves numMissile at 1.
		WeaponManager.currentIndexWeapon = 7;
		ToLevel();
		Do("call incAmmo");
		Assert.Equal(2, StaticManager.numGrenade);
		Assert.Equal(2, PlayerPrefs.GetInt("numGrenade"));
		Assert.Equal(1, StaticManager.numMissile);
		Assert.Equal("2", Text(Ammo));
	}
}
