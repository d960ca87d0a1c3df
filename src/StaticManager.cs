/*
 * Holds game-wide state in static fields that the weapon scripts read and write directly: ammo and
 * grenade counts, ownership flags, score, coins and the weapon-switch lock. getInstance lazily
 * creates the single instance and loads coins and progress. getInfoWeapons loads HP, ammo and
 * ownership from PlayerPrefs, and setInfoWeapons writes HP and ammo back. getEnemyBeastInLevel
 * picks the enemy mix for the current level. The field initializers hold only until getInfoWeapons
 * runs.
 */
using UnityEngine;

public class StaticManager{
	public static int COINS_DEFAULT = 300;
	public static int HP;
	public static int score;
	public static int coins;
	public static float sensitivity = 1f;
	public static int levelPass= 1;
	/// <summary>
	/// getInstance resets this to 1; it selects the enemy mix in getEnemyBeastInLevel.
	/// </summary>
	public static int level= 1;
	public static int numEmergency= 1;
	public static int numBulletPistol= 20;
	public static int numBulletAka47= 20;
	public static int numBulletM4a1= 20;
	public static int numBulletShotGun= 20;
	public static int numBulletSniper= 20;
	public static int numGrenade= 1;
	public static int numMissile= 10;
	public static int numEnemy;
	public static IMyIAP myIAP;
	private static StaticManager ins;
	public static int currentMapIndex;
	/// <summary>
	/// The draw and fire routines clear this and set it again when they finish; WeaponManager
	/// switches weapons only while it is true.
	/// </summary>
	public static bool canChangeWP;
	public static bool hasAK47;
	public static bool hasM4a1;
	public static bool hasSniper;
	public static bool hasShotGun;
	public static bool hasRPG;
	public static int num;

	public StaticManager (){
	}
	

	/// <summary>
	/// Only the first call sets score to 0 and level to 1 and loads coins and levelPass from
	/// PlayerPrefs. Purchasing is set up only once, when myIAP is still null.
	/// </summary>
	public static StaticManager getInstance (){
		if(ins != null) {
			return ins;
		}
		ins = new StaticManager();
		score = 0;
		// Coins fall back to 25000 when no value has been saved yet.
		coins = PlayerPrefs.GetInt("coins", 25000);
		levelPass =  PlayerPrefs.GetInt("levelPass", 1);
		level = 1;
		if(myIAP == null) {
			myIAP = new IMyIAP();
			myIAP.InitializePurchasing(); 
		}
		return ins;
	}

	public static void getInfoWeapons(){
		
		
		// Defaults here differ from the field initializers; for example, a first run gives 200
		// pistol bullets, not 20.
		HP =  PlayerPrefs.GetInt("HP" ,1600);
		numEmergency =  PlayerPrefs.GetInt("numEmergency" ,1);
		numBulletPistol =  PlayerPrefs.GetInt("numBulletPistol" ,200);
		numBulletAka47 =  PlayerPrefs.GetInt("numBulletAka47" ,30);
		numBulletM4a1 =  PlayerPrefs.GetInt("numBulletM4a1" ,40);
		numBulletShotGun =  PlayerPrefs.GetInt("numBulletShotGun" ,5);
		numBulletSniper =  PlayerPrefs.GetInt("numBulletSniper" ,6);
		numMissile =  PlayerPrefs.GetInt("numMissile" ,1);
		numGrenade =  PlayerPrefs.GetInt("numGrenade" ,1);

		// Ownership is stored as an int, and only 1 means owned; any other stored value reads as
		// false.
		hasAK47 = PlayerPrefs.GetInt ("Ak47",0) == 1;
		hasM4a1 = PlayerPrefs.GetInt ("M4a1",0) == 1;
		hasSniper = PlayerPrefs.GetInt ("AwpSniper",0) == 1;
		hasShotGun = PlayerPrefs.GetInt ("ShotGun",0) == 1;
		hasRPG = PlayerPrefs.GetInt ("RPG",0) == 1;
		
	}

	/// <summary>
	/// Writes HP and ammo only; ownership flags, coins and levelPass are not saved here.
	/// </summary>
	public static void setInfoWeapons(){
		
		PlayerPrefs.SetInt("HP", HP);
		PlayerPrefs.SetInt("numEmergency", numEmergency);
		PlayerPrefs.SetInt("numBulletPistol", numBulletPistol);
		PlayerPrefs.SetInt("numBulletAka47", numBulletAka47);
		PlayerPrefs.SetInt("numBulletM4a1", numBulletM4a1);
		PlayerPrefs.SetInt("numBulletShotGun", numBulletShotGun);
		PlayerPrefs.SetInt("numBulletSniper", numBulletSniper);
		PlayerPrefs.SetInt("numMissile", numMissile);
		PlayerPrefs.SetInt("numGrenade", numGrenade);
		PlayerPrefs.Save ();
		
	}

	public static structNumberEnemy getEnemyBeastInLevel(){
		
		// Any level outside 1 to 20, including 0, keeps this fallback mix.
		structNumberEnemy numBeasts =new structNumberEnemy(5,2,2,2,4,0,0);
		switch (level) {
		case 1:
			numBeasts = new structNumberEnemy(5,0,0,0,0,0,0);
			break;
		case 2:
			numBeasts = new structNumberEnemy(10,0,0,0,0,0,0);
			break;
		case 3:
			numBeasts = new structNumberEnemy(4,3,0,0,0,0,0);
			break;
		case 4:
			numBeasts = new structNumberEnemy(10,4,0,0,0,0,0);
			break;
		case 5:
			numBeasts = new structNumberEnemy(10,6,1,0,0,0,0);
			break;
		case 6:
			numBeasts = new structNumberEnemy(14,8,2,0,1,0,0);
			break;
		case 7:
			numBeasts = new structNumberEnemy(10,10,4,1,0,0,0);
			break;
		case 8:
			numBeasts = new structNumberEnemy(15,10,5,2,1,0,0);
			break;
		case 9:
			numBeasts = new structNumberEnemy(20,15,8,4,0,0,0);
			break;
		case 10:
			numBeasts = new structNumberEnemy(6,10,10,6,1,0,0);
			break;
		case 11:
			numBeasts = new structNumberEnemy(4,4,6,8,2,0,0);
			break;
		case 12:
			numBeasts = new structNumberEnemy(5,5,10,10,1,0,0);
			break;
		case 13:
			numBeasts = new structNumberEnemy(10,4,5,12,2,1,0);
			break;
		case 14:
			numBeasts = new structNumberEnemy(10,8,12,5,4,0,1);
			break;
		case 15:
			numBeasts = new structNumberEnemy(18,2,2,12,2,0,0);
			break;
		case 16:
			numBeasts = new structNumberEnemy(10,10,12,8,4,2,0);
			break;
		case 17:
			numBeasts = new structNumberEnemy(10,4,8,20,2,0,1);
			break;
		case 18:
			numBeasts = new structNumberEnemy(15,10,12,12,2,1,1);
			break;
		case 19:
			numBeasts = new structNumberEnemy(10,20,22,2,6,2,2);;
			break;
		case 20:
			numBeasts = new structNumberEnemy(20,4,12,12,8,2,3);
			break;
		


		}
		// numEnemy is set as a side effect, so code that reads it depends on this method having
		// run for the current level.
		numEnemy = numBeasts.numBeast +
			numBeasts.numEnemyRobot + 
				numBeasts.numAxeZombie + 
				numBeasts.numNormalZombie + 
				numBeasts.numFastZombie + 
				numBeasts.numEnemyM1 + 
				numBeasts.numEnemyM2;


		

		return numBeasts;
		
	}



	public static int getScore(){
		return score;
	}

	public static void addScore(int value){
		// No bounds check, so a negative value lowers the score.
		score += value;
	}
}
