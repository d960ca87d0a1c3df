/*
 * Plays levels through the GameTest helpers and checks the HUD, movement, jumping, spawning, enemy
 * attacks, death, first aid kits, the radar and the effect pool against fixed numbers. Each test
 * starts a fresh game and reaches a level with ToLevel. It then drives the level with Program
 * commands such as wait, stick, tap and call. Results are read from UI texts, transforms,
 * PlayerPrefs, the sound lines in the log and GUI.draws. Tests that need exact draws or effects
 * stop the spawner first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	[Fact]
	public void HudShowsThePickedLevelAndTheToastLastsTwoSeconds()
	{
		ToLevel(3);
		Assert.Equal("Level 3", Text("Canvas/Hub/TextLevel"));
		Assert.Equal("Enemy : 7", Text("Canvas/Hub/TextEnemy"));
		Assert.Equal("25000", Text("Canvas/Hub/Money/Text"));
		Assert.Equal("1600/1600", Text("Canvas/Hub/HP/Text"));
		Assert.Equal(1f, At("Canvas/Hub/HP/ImageHP").localScale.x);
		Assert.Equal("1", Text("Canvas/Hub/HPInc/Text"));
		// The toast must still read "hello" at 1.9 s and be hidden by 2.0 s, which bounds its life
		// to two seconds.
		CNController.showToast("hello");
		Do("wait 1.9");
		Assert.Equal("hello", Text("Canvas/Hub/TextToast"));
		Do("wait 0.1");
		Assert.False(Shown("Canvas/Hub/TextToast"));
	}

	[Fact]
	public void TheStickMovesAlongTheCameraWithRunAndIdleClips()
	{
		ToLevel();
		// At a 90-degree yaw the stick's forward part maps to world +x and its sideways part to
		// world -z. Equal inputs therefore give x and -z of equal size, 5.657 each.
		Player.rotation = Quaternion.Euler(0, 90, 0);
		Do("stick 1 1 1");
		Assert.Equal(5.657f, Player.position.x, 2);
		Assert.Equal(-5.657f, Player.position.z, 2);
		Animation clips = At("FPSController/Player/MainCamera/Weapons").GetComponent<Animation>();
		Assert.Equal("Run", clips.current);
		Assert.Contains("sound step2", log);
		// Once the stick is released, the weapons must fall back to the idle clip within 0.1 s.
		Do("wait 0.1");
		Assert.Equal("IdleBreath", clips.current);
	}

	[Fact]
	public void PushingTheStickStraightAheadRunsWithFootsteps()
	{
		ToLevel();
		Do("stick 0 1 0.5");
		Assert.Equal("Run", At("FPSController/Player/MainCamera/Weapons").GetComponent<Animation>().current);
		Assert.Contains("sound step2", log);
	}

	[Fact]
	public void JumpingPushesOnlyFromTheGround()
	{
		ToLevel();
		Rigidbody body = Player.GetComponent<Rigidbody>();
		Do("tap jump");
		float rising = body.velocity.y;
		Assert.True(rising > 2);
		// A second tap in the air must add no push, so the rising speed can only have dropped
		// under gravity.
		Do("tap jump");
		Assert.True(body.velocity.y < rising);
		Do("wait 1");
		// After a second the body is back on the ground at height 1.
		Assert.Equal(1f, Player.position.y, 3);
	}

	[Fact]
	public void SpawnsStartAtTheMeshlessSpawnPointsAndStopAtTheCap()
	{
		ToLevel(6);
		while (GameObject.FindWithTag("Enemy") == null) Engine.Frame();
		Assert.InRange(GameObject.FindWithTag("Enemy").transform.position.z, 29.9f, 30f);
		// Assert.All passes on an empty array, and any renderer found would be a live component
		// and fail Assert.Null. In effect this requires the waypoint objects to have no
		// MeshRenderer at all.
		Assert.All(GameObject.FindWithTag("WPPathfinder").GetComponentsInChildren<MeshRenderer>(), r => Assert.Null(r));
		// After a minute of spawning, the enemy count must sit at the level 6 cap of six.
		Do("wait 60");
		Assert.Equal(6, GameObject.FindGameObjectsWithTag("Enemy").Length);
	}

	[Fact]
	public void EachQuotaRunsOutAndKillsLowerTheCount()
	{
		ToLevel(1);
		for (int i = 0; i < 120; i++)
		{
			Do("wait 1");
			// Each second, every live enemy gets 100 damage, so the quota of enemies runs down
			// over the 120 seconds.
			foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy")) e.SendMessage("ApplyDamage", 100);
		}
		Assert.Equal("Enemy : 0", Text("Canvas/Hub/TextEnemy"));
		Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
	}

	[Fact]
	public void AnEnemyWalksToTheWaypointAndHitsThePlayerInReach()
	{
		ToLevel();
		GameObject e = Enemy(0, 10, false);
		// The walking enemy has not reached the player by 2.2 s, so HP is untouched. By 2.5 s it
		// stands at (0, 1, 2) and one hit has taken 50 HP.
		Do("wait 2.2");
		Assert.Equal("1600/1600", Text("Canvas/Hub/HP/Text"));
		Do("wait 0.3");
		Assert.True(Vector3.Distance(e.transform.position, new Vector3(0, 1, 2)) < 0.01f);
		Assert.Equal("1550/1600", Text("Canvas/Hub/HP/Text"));
		// The bar's x scale follows HP over its maximum: 1550 / 1600 is about 0.969.
		Assert.Equal(1550f / 1600, At("Canvas/Hub/HP/ImageHP").localScale.x, 3);
		Assert.Contains("sound painSound", log);
		Assert.Contains(Engine.objects, g => g.name == "BloodParticle(Clone)");
	}

	[Fact]
	public void DeathByEnemiesRunsOnceAndEndsInGameOver()
	{
		ToLevel();
		// At 60 HP, the stationary enemy placed 2 units ahead has to kill the player within 1.1 s.
		StaticManager.HP = 60;
		Enemy(0, 2);
		Do("wait 1.1");
		Assert.Equal("0/1600", Text("Canvas/Hub/HP/Text"));
		Assert.False(Player.GetComponent<CNController>().enabled);
		Assert.True(Shown("DeadPlayer"));
		Assert.Equal(0, PlayerPrefs.GetInt("HP", 1));
		Assert.Equal(200, PlayerPrefs.GetInt("numBulletPistol"));
		Do("wait 2");
		Assert.True(Shown("Canvas/PanelGameOver"));
		// Once the game over panel shows, nothing is tagged MainCamera.
		Assert.Null(GameObject.FindWithTag("MainCamera"));
		Do("wait 3");
		// One die sound over five seconds shows that the death handling ran only once.
		Assert.Equal(1, Count("sound die at (0.00, 1.00, 0.00)"));
	}

	[Fact]
	public void DeathByDamageStopsTheEnemiesAndRunsOnce()
	{
		ToLevel();
		Enemy(0, 2);
		Do("wait 0.1", "call damage 2000");
		Assert.Equal("0/1600", Text("Canvas/Hub/HP/Text"));
		Assert.Equal(0f, At("Canvas/Hub/HP/ImageHP").localScale.x);
		Assert.True(Shown("DeadPlayer"));
		Assert.Equal(200, PlayerPrefs.GetInt("numBulletPistol"));
		// Pain sounds are counted at death so that the 2 s wait can prove no enemy hurts the dead
		// player.
		int pains = Count("sound painSound");
		Do("wait 2");
		Assert.True(Shown("Canvas/PanelGameOver"));
		Assert.False(Script<TouchController>().enabled);
		Assert.Equal(pains, Count("sound painSound"));
		At("Canvas/PanelGameOver").gameObject.SetActive(false);
		// With the panel hidden, more damage must not run the death path again and reopen it.
		Do("call damage 10", "wait 2.5");
		Assert.False(Shown("Canvas/PanelGameOver"));
	}

	[Fact]
	public void FirstAidKitsHealUpToFullAndAreBoughtAtFullHpOrWhenNoneAreLeft()
	{
		ToLevel();
		// From 1300 HP the one kit heals to the 1600 cap and leaves none. The next call, at full
		// HP, buys a kit for 1000 coins: 25000 to 24000.
		StaticManager.HP = 1300;
		Do("call incHP");
		Assert.Equal("1600/1600", Text("Canvas/Hub/HP/Text"));
		Assert.Equal("0", Text("Canvas/Hub/HPInc/Text"));
		Do("call incHP");
		Assert.Equal(24000, PlayerPrefs.GetInt("coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("numEmergency"));
		StaticManager.HP = 500;
		// From 500 HP with one kit, the two calls end at 1100 HP with one kit in stock, and 1000
		// more coins are spent: 24000 to 23000.
		Do("call incHP", "call incHP");
		Assert.Equal("1100/1600", Text("Canvas/Hub/HP/Text"));
		Assert.Equal("1", Text("Canvas/Hub/HPInc/Text"));
		Assert.Equal(23000, StaticManager.coins);
		// With 999 coins a kit at 1000 cannot be bought, so the shop opens and time stops.
		StaticManager.coins = 999;
		StaticManager.HP = 1600;
		Do("call incHP");
		Assert.True(Shown("Canvas/Shop"));
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void BuyingAFirstAidKitInALevelShowsTheNewCoins()
	{
		ToLevel();
		Do("call incHP");
		Assert.Equal("24000", Text("Canvas/Hub/Money/Text"));
		StaticManager.HP = 1000;
		Do("call incHP", "call incHP");
		Assert.Equal("23000", Text("Canvas/Hub/Money/Text"));
	}

	[Fact]
	public void RadarScalesToTheScreenAndShowsEnemiesInRangeInsideItsCircleAtTheirBearing()
	{
		// At twice the default screen, the radar is 240 px wide and placed at x 1360, so it ends
		// on the right edge at 1600.
		Screen.width = 1600;
		Screen.height = 960;
		ToLevel();
		StopSpawning();
		// The enemy at 70 is drawn and the one at 80 is not, so a single blip lies between the
		// radar background and the compass in draw order.
		Enemy(0, 70);
		Enemy(0, 80);
		Do("wait 0.02");
		Assert.Equal(new[] { "radarBackground", "blipChasing", "compassBackground" }, GUI.draws.Select(d => d.texture.name));
		Assert.Equal(new Rect(1360, 0, 240, 240), GUI.draws[0].rect);
		Assert.Equal(new Rect(1360, 0, 240, 240), GUI.draws[2].rect);
		Assert.Equal(90f, GUI.draws[2].turn);
		// The radar's centre is (1480, 120). An 8 px blip at (1476, 74) is centred at (1480, 78),
		// 42 px above the centre.
		Blip(1476, 74);
		Player.rotation = Quaternion.Euler(0, 90, 0);
		Do("wait 0.02");
		// After the 90-degree turn, the blip's centre (1438, 120) lies 42 px left of the radar
		// centre, and the compass turn drops from 90 to 0.
		Blip(1434, 116);
		Assert.Equal(0f, GUI.draws[2].turn, 3);
	}

	static void Blip(float x, float y)
	{
		Rect r = GUI.draws[1].rect;
		// Coordinates are compared within 1e-3, because the rotation math leaves float error.
		Assert.Equal(new[] { x, y, 8, 8 }, new[] { r.x, r.y, r.width, r.height }, (a, b) => System.Math.Abs(a - b) < 1e-3);
	}

	[Fact]
	public void PooledEffectsShowWhereHitsLandAndGoBackAfterTheirTime()
	{
		WeaponManager.currentIndexWeapon = 1;
		ToLevel();
		StopSpawning();
		Do("wait 1.5");
		// With the camera pitched 45 degrees down, the hit lands on the ground as far ahead as the
		// ray starts above it: y 0 and z 1.6.
		At("FPSController/Player/MainCamera").localRotation = Quaternion.Euler(45, 0, 0);
		Do("tap fire");
		GameObject smoke = ObjectPooler.SharedInstance.pooledObjects.Single(g => g.tag == "Smoke" && g.activeSelf);
		Assert.Equal(0f, smoke.transform.position.y, 3);
		Assert.Equal(1.6f, smoke.transform.position.z, 1);
		// The smoke returns to the pool, inactive, within 1.2 s.
		Do("wait 1.2");
		Assert.False(smoke.activeSelf);
	}

	[Fact]
	public void OnlyAPoolItemFlaggedToExpandGrowsWhenNoneIsFree()
	{
		ToLevel();
		ObjectPooler pool = ObjectPooler.SharedInstance;
		// Blood and Explosion items are taken and activated, so neither has a free item left.
		for (int i = 0; i < 3; i++) pool.GetPooledObject("Blood").SetActive(true);
		for (int i = 0; i < 2; i++) pool.GetPooledObject("Explosion").SetActive(true);
		// Blood grows and returns a new item, while Explosion returns null, and the pool ends at
		// nine objects.
		Assert.NotNull(pool.GetPooledObject("Blood"));
		Assert.Null(pool.GetPooledObject("Explosion"));
		Assert.Equal(9, pool.pooledObjects.Count);
	}
}
