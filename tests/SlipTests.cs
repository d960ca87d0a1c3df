using UnityEngine;
using Xunit;

public class SlipTests : GameTest
{
	[Fact]
	public void BuyingAGrenadeInALevelAddsAGrenade()
	{
		WeaponManager.currentIndexWeapon = 7;
		ToLevel();
		Do("call incAmmo");
		Assert.Equal(2, StaticManager.numGrenade);
		Assert.Equal(2, PlayerPrefs.GetInt("numGrenade"));
		Assert.Equal(1, StaticManager.numMissile);
		Assert.Equal("2", Text("Canvas/Hub/Bullet/Text"));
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
	public void OnlyTheFirstGetInstanceSetsUpTheGame()
	{
		StaticManager.level = 3;
		StaticManager.coins = 123;
		StaticManager.getInstance();
		Assert.Equal(3, StaticManager.level);
		Assert.Equal(123, StaticManager.coins);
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
}
