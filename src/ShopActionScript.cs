/*
 * Runs the pre-level shop: Start loads weapon data through StaticManager.getInfoWeapons, makes
 * sure HP is nonzero and saved, then shows, for each gun, either its buy button or its ammo button
 * according to the owned flags. Every buy method follows one path: check coins against the price,
 * change the StaticManager counts, refresh the labels, show a toast and save each changed value
 * under its own PlayerPrefs key; when coins are short it shows a toast and opens the coin shop
 * panel. Toasts stay up on a timer that setToastText sets and Update counts down. play loads the
 * level for the selected map asynchronously while a spinner turns.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;
public class ShopActionScript : MonoBehaviour , IMyAction
{
	/// <summary>
	/// Prices are in coins; each MAG_ constant is the number of rounds one purchase adds, so 300
	/// coins buy 30 pistol rounds.
	/// </summary>
	public const int FIRST_AID_KIT_PRICE = 1000;
	public const int PISTOL_BULLET_PRICE = 300;
	public const int MAG_PISTOL_BULLET = 30;


	/// <summary>
	/// Gun prices are private to this class, while the ammo prices and magazine sizes are public.
	/// </summary>
	const int AKA47_PRICE = 15000;
	
	public const int AKA47_BULLET_PRICE = 400;
	public const int MAG_AKA47_BULLET = 40;
	
	const int M4A1_PRICE = 18000;
	
	public const int M4A1_BULLET_PRICE = 420;
	public const int MAG_M4A1_BULLET = 50;
	
	const int SHOTGUN_PRICE = 20000;
	public const int SHOTGUN_BULLET_PRICE = 380;
	public const int MAG_SHOTGUN_BULLET = 5;

	const int SNIPER_PRICE = 25000;
	public const int SNIPER_BULLET_PRICE = 400;
	public const int MAG_SNIPER_BULLET = 6;
	
	const int RPG_PRICE = 40000;
	public const int RPG_BULLET_PRICE = 800;
	public const int MAG_RPG_BULLET = 1;
	
	public const int GRENADE_PRICE = 1000;
	
	/// <summary>
	/// Set by loadScene; while true, Update turns the loading spinner.
	/// </summary>
	private bool drawLoading;
	private float rotAngle;
	
	private float size = 70;
	private float rotSpeed = 300;
	private float scale = 1;
	private float dscale = 0.2f;
	
	/// <summary>
	/// Seconds left before Update hides the toast.
	/// </summary>
	float timeShowToast;
	GameObject toast;
	GameObject toastBuySuccess;
	public static Text textCoins;
	Text textHP;
	private Transform screenLoad;
	private Transform spriteLoad;
	public GameObject textNumFirstAidKit;
	public GameObject textNumBulletPistol;

	public GameObject buttonBuyBulletPistol;

	public GameObject buttonBuyAka47;
	public GameObject buttonBuyBulletAka47;
	public GameObject textNumBulletAka47;

	public GameObject buttonBuyMa41;
	public GameObject buttonBuyBulletMa41;
	public GameObject textNumBulletMa41;

	public GameObject buttonBuyShotGun;
	public GameObject buttonBuyBulletShotGun;
	public GameObject textNumBulletShotGun;
	
	public GameObject buttonBuySniper;
	public GameObject buttonBuyBulletSniper;
	public GameObject textNumBulletSniper;

	public GameObject buttonBuyRPG;
	public GameObject buttonBuyBulletRPG;
	public GameObject textNumBulletRPG;
	public GameObject textGrenade;
	Transform btnBuyCoins;


	void Start () 
	{
		// Time.deltaTime is scaled by timeScale, so the pulsing button, the toast timer and the
		// spinner in Update only advance while it is nonzero.
		Time.timeScale = 1f;
		StaticManager.numEnemy = 0;

		textCoins = GameObject.Find ("Canvas").transform.Find("TextCoins").GetComponent<Text>();
		textCoins.text = "Coins : " + StaticManager.coins;
		textHP = GameObject.Find ("Canvas").transform.Find ("TextHP").GetComponent<Text> ();
		Transform HPImage = GameObject.Find ("Canvas").transform.Find ("ImageHP").Find ("Image");
		btnBuyCoins = GameObject.Find ("Canvas").transform.Find ("ButtonBuyCoins");
		// Must run before the has* flags and ammo counts below are read.
		StaticManager.getInfoWeapons();
		// An HP of 0 is treated as unset and replaced with 360, which is then saved. The bar width
		// is HP/1600, so 360 gives a scale of 0.225.
		if (StaticManager.HP == 0) {
			StaticManager.HP = 360;
		}
		PlayerPrefs.SetInt ("HP", StaticManager.HP);
		PlayerPrefs.Save ();
		textHP.text = "HP : " + StaticManager.HP + "/1600";
		HPImage.localScale = new Vector3 (StaticManager.HP / 1600.0f, 1, 1);
		//show gun
		if (StaticManager.hasAK47) {
			buttonBuyAka47.SetActive(false);
			buttonBuyBulletAka47.SetActive(true);
		} else {
			buttonBuyAka47.SetActive(true);
			buttonBuyBulletAka47.SetActive(false);
		}
		if (StaticManager.hasM4a1) {
			buttonBuyMa41.SetActive(false);
			buttonBuyBulletMa41.SetActive(true);
		} else {
			buttonBuyMa41.SetActive(true);
			buttonBuyBulletMa41.SetActive(false);
		}
		if (StaticManager.hasShotGun) {
			buttonBuyShotGun.SetActive(false);
			buttonBuyBulletShotGun.SetActive(true);
		}
		else {
			buttonBuyShotGun.SetActive(true);
			buttonBuyBulletShotGun.SetActive(false);
		}

		if (StaticManager.hasSniper) {
			buttonBuySniper.SetActive(false);
			buttonBuyBulletSniper.SetActive(true);
		} else {
			buttonBuySniper.SetActive(true);
			buttonBuyBulletSniper.SetActive(false);
		}
		if (StaticManager.hasRPG) {
			buttonBuyRPG.SetActive(false);
			buttonBuyBulletRPG.SetActive(true);
		} else {
			buttonBuyRPG.SetActive(true);
			buttonBuyBulletRPG.SetActive(false);
		}
		//show amount
		//emergency
		textNumFirstAidKit.GetComponent<Text>().text = "" + StaticManager.numEmergency;
		//pistol
		textNumBulletPistol.GetComponent<Text>().text = "" + StaticManager.numBulletPistol;
		//M4a1
		textNumBulletMa41.GetComponent<Text>().text = "" + StaticManager.numBulletM4a1;
		//Ak47
		textNumBulletAka47.GetComponent<Text>().text = "" + StaticManager.numBulletAka47;
		//ShotGun
		textNumBulletShotGun.GetComponent<Text>().text = "" + StaticManager.numBulletShotGun;
		//Sniper
		textNumBulletSniper.GetComponent<Text>().text = "" + StaticManager.numBulletSniper;
		//rpg
		textNumBulletRPG.GetComponent<Text>().text = "" + StaticManager.numMissile;
		//grenade
		textGrenade.GetComponent<Text>().text = "" + StaticManager.numGrenade;
		toast = GameObject.Find ("Canvas").transform.Find ("ImageToast").gameObject;
		Text textLevel = GameObject.Find ("Canvas").transform.Find ("TextLevel").GetComponent<Text> ();
		textLevel.text = "Level " + StaticManager.level;
		screenLoad =  GameObject.Find("Canvas").transform.Find ("ImageLoading");
		spriteLoad = screenLoad.Find ("Image");

		// Hands this object to the IAP manager, whose results arrive through actDone and
		// actFalied.
		StaticManager.myIAP.setObjRefrense (this);
	}
	
	
	public void backToLevelScreen()
	{
		if (Advertisement.IsReady()) {
			Advertisement.Show();
		}

		Application.LoadLevel ("selectlevel");
	}

	/// <summary>
	/// Runs synchronously up to the yield. Each call resets the timer to 3, so the newest message
	/// stays up a full 3 seconds.
	/// </summary>
	IEnumerator setToastText(string str){
		timeShowToast = 3;
		toast.SetActive(true);
		toast.transform.Find ("Text").GetComponent<Text> ().text = str;
		yield return null;
	}

	public void buyPistolBullet()
	{
		// Example: with 1000 coins, a purchase leaves 700 coins and adds 30 pistol rounds.
		if (StaticManager.coins >= PISTOL_BULLET_PRICE)
		{
			StaticManager.numBulletPistol += MAG_PISTOL_BULLET;

			StaticManager.coins -= PISTOL_BULLET_PRICE;
			textNumBulletPistol.GetComponent<Text>().text = "" + StaticManager.numBulletPistol;
			textCoins.text = "" + StaticManager.coins;
			StartCoroutine (setToastText ("you've bought Pistol bullet"));

			// Coins and the ammo count are saved under separate keys, so both persist for the next
			// session.
			PlayerPrefs.SetInt ("coins", StaticManager.coins);
			PlayerPrefs.Save ();
			PlayerPrefs.SetInt ("numBulletPistol", StaticManager.numBulletPistol);
			PlayerPrefs.Save ();
		}
		else
		{
			StartCoroutine (setToastText ("you have not engouh coins"));
			buyCoins();
		}
	}

	public void buyFirstAidKit()
	{
		if (StaticManager.coins >= FIRST_AID_KIT_PRICE)
		{
			StaticManager.numEmergency += 1;
			StaticManager.coins -= FIRST_AID_KIT_PRICE;

			textNumFirstAidKit.GetComponent<Text>().text = "" + StaticManager.numEmergency;
			textCoins.text = "" + StaticManager.coins;
			StartCoroutine (setToastText ("you've bought firs aid kit"));

			PlayerPrefs.SetInt ("coins", StaticManager.coins);
			PlayerPrefs.Save ();
			PlayerPrefs.SetInt ("numEmergency", StaticManager.numEmergency);
			PlayerPrefs.Save ();
		}
		else
		{
			StartCoroutine (setToastText ("you have not engouh coins"));
			buyCoins();
		}
	}

	public void buyM4a1()
	{
		// A gun already owned is not charged again; only a toast is shown.
		if(StaticManager.hasM4a1){
			StartCoroutine (setToastText ("you had m4a1 gun !!!"));
			return;
		}
		if (StaticManager.coins >= M4A1_PRICE)
		{
			// The owned flag is set in memory and saved as 1 under "M4a1", and the buttons switch
			// to ammo buying without reloading the scene.
			StaticManager.hasM4a1 = true;
			StaticManager.coins -= M4A1_PRICE;

			StartCoroutine (setToastText ("you've bought M4a1 gun"));

			PlayerPrefs.SetInt ("coins", StaticManager.coins);
			PlayerPrefs.Save ();
			PlayerPrefs.SetInt ("M4a1", 1);
			PlayerPrefs.Save ();
			
			textCoins.text = "" + StaticManager.coins;
			buttonBuyMa41.SetActive (false);
			buttonBuyBulletMa41.SetActive(true);
		}
		else
		{
			StartCoroutine (setToastText ("you have not engouh coins"));
			buyCoins();
		}
	}
	
	public void buyM4a1Bullet()
	{
		if (StaticManager.coins >= M4A1_BULLET_PRICE)
		{
			StaticManager.numBulletM4a1 += MAG_M4A1_BULLET;
			// One purchase at 420 coins adds 50 M4a1 rounds.
			StaticManager.coins -= M4A1_BULLET_PRICE;

			textNumBulletMa41.GetComponent<Text>().text = "" + StaticManager.numBulletM4a1;
			textCoins.text = "" + StaticManager.coins;
			StartCoroutine (setToastText ("you've bought M4a1 bullet"));

			PlayerPrefs.SetInt ("coins", StaticManager.coins);
			PlayerPrefs.Save ();
			PlayerPrefs.SetInt ("numBulletM4a1", StaticManager.numBulletM4a1);
			PlayerPrefs.Save ();
		}
		else
		{
			StartCoroutine (setToastText ("you have not engouh coins"));
			buyCoins();
		}
	}
	
	public void buyShotGun()
	{
		if(StaticManager.hasShotGun){
			StartCoroutine (setToastText ("you had shotgun !!!"));
			return;
		}
		// 20000 coins buy the gun, after which shotgun ammo sells 5 shells for 380 coins.
		if (StaticManager.coins >= SHOTGUN_PRICE)
		{
			StaticManager.hasShotGun = true;
			StaticManager.coins -= SHOTGUN_PRICE;
			textCoins.text = "" + StaticManager.coins;
			StartCoroutine (setToastText ("you've bought shotgun"));

			PlayerPrefs.SetInt ("coins", StaticManager.coins);
			PlayerPrefs.Save ();
			PlayerPrefs.SetInt ("ShotGun", 1);
			PlayerPrefs.Save ();

			buttonBuyShotGun.SetActive (false);
			buttonBuyBulletShotGun.SetActive(true);
		}
		else
		{
			StartCoroutine (setToastText ("you have not engouh coins"));
			buyCoins();
		}
	}
	
	public void buyShotGunBullet()
	{
		if (StaticManager.coins >= SHOTGUN_BULLET_PRICE)
		{
			StaticManager.numBulletShotGun += MAG_SHOTGUN_BULLET;
			StaticManager.coins -= SHOTGUN_BULLET_PRICE;

			textCoins.text = "" + StaticManager.coins;
			textNumBulletShotGun.GetComponent<Text>().text = "" + StaticManager.numBulletShotGun;
			StartCoroutine (setToastText ("you've bought ShotGun bullet"));

			PlayerPrefs.SetInt ("coins", StaticManager.coins);
			PlayerPrefs.Save ();
			PlayerPrefs.SetInt ("numBulletShotGun", StaticManager.numBulletShotGun);
			PlayerPrefs.Save ();
		}
		else
		{
			StartCoroutine (setToastText ("you have not engouh coins"));
			buyCoins();
		}
	}
	
	public void buyAwpSniper()
	{
		if(StaticManager.hasSniper){
			StartCoroutine (setToastText ("you had sniper gun !!!"));
			return;
		}
		// The gun costs 25000, and each later ammo purchase adds 6 rounds for 400 coins.
		if (StaticManager.coins >= SNIPER_PRICE)
		{
			StaticManager.hasSniper = true;
			StaticManager.coins -= SNIPER_PRICE;
			
			textCoins.text = "" + StaticManager.coins;
			StartCoroutine (setToastText ("you've bought a sniper gun"));

			PlayerPrefs.SetInt ("coins", StaticManager.coins);
			PlayerPrefs.Save ();
			PlayerPrefs.SetInt ("AwpSniper", 1);
			PlayerPrefs.Save ();

			buttonBuySniper.SetActive (false);
			buttonBuyBulletSniper.SetActive(true);
		}
		else
		{
			StartCoroutine (setToastText ("you have not engouh coins"));
			buyCoins();
		}
	}
	
	public void buySniperBullet()
	{
		if (StaticManager.coins >= SNIPER_BULLET_PRICE)
		{
			StaticManager.numBulletSniper += MAG_SNIPER_BULLET;
			StaticManager.coins -= SNIPER_BULLET_PRICE;

			textCoins.text = "" + StaticManager.coins;
			textNumBulletSniper.GetComponent<Text>().text = "" + StaticManager.numBulletSniper;
			StartCoroutine (setToastText ("you've bought Sniper bullet"));

			PlayerPrefs.SetInt ("coins", StaticManager.coins);
			PlayerPrefs.Save ();
			PlayerPrefs.SetInt ("numBulletSniper", StaticManager.numBulletSniper);
			PlayerPrefs.Save ();
		}
		else
		{
			StartCoroutine (setToastText ("you have not engouh coins"));
			buyCoins();
		}
	}

	public void buyAka47()
	{
		if(StaticManager.hasAK47){
			StartCoroutine (setToastText ("you had Aka47 gun !!!"));
			return;
		}
		// The gun costs 15000, and its ammo adds 40 rounds for 400 coins.
		if (StaticManager.coins >= AKA47_PRICE)
		{
			StaticManager.hasAK47 = true;
			StaticManager.coins -= AKA47_PRICE;

			textCoins.text = "" + StaticManager.coins;
			StartCoroutine (setToastText ("you've bought a Aka47 gun"));

			PlayerPrefs.SetInt ("coins", StaticManager.coins);
			PlayerPrefs.Save ();
			PlayerPrefs.SetInt ("Ak47", 1);
			PlayerPrefs.Save ();

			buttonBuyAka47.SetActive (false);
			buttonBuyBulletAka47.SetActive(true);
		}
		else
		{
			StartCoroutine (setToastText ("you have not engouh coins"));
			buyCoins();
		}
	}

	public void buyAka47RDBullet()
	{
		if (StaticManager.coins >= AKA47_BULLET_PRICE)
		{
			StaticManager.numBulletAka47 += MAG_AKA47_BULLET;
			StaticManager.coins -= AKA47_BULLET_PRICE;

			textCoins.text = "" + StaticManager.coins;
			textNumBulletAka47.GetComponent<Text>().text = "" + StaticManager.numBulletAka47;
			StartCoroutine (setToastText ("you've bought Aka47 bullet"));

			PlayerPrefs.SetInt ("coins", StaticManager.coins);
			PlayerPrefs.Save ();
			PlayerPrefs.SetInt ("numBulletAka47", StaticManager.numBulletAka47);
			PlayerPrefs.Save ();
		}
		else
		{
			StartCoroutine (setToastText ("you have not engouh coins"));
			buyCoins();
		}
	}

	public void buyRPG()
	{
		// Same flow as the other guns, written as nested if/else instead of an early return.
		if (StaticManager.hasRPG) {
			StartCoroutine (setToastText ("you had Blue Balrogs3 gun !!!"));
		} else {
			if (StaticManager.coins >= RPG_PRICE) {
				StaticManager.hasRPG = true;
				StaticManager.coins -= RPG_PRICE;
				textCoins.text = "" + StaticManager.coins;
				StartCoroutine (setToastText ("you've bought a Rocket Launcher gun"));

				PlayerPrefs.SetInt ("coins", StaticManager.coins);
				PlayerPrefs.Save ();
				PlayerPrefs.SetInt ("RPG", 1);
				PlayerPrefs.Save ();

				buttonBuyRPG.SetActive (false);
				buttonBuyBulletRPG.SetActive (true);
			} else {
				StartCoroutine (setToastText ("you have not engouh coins"));
				buyCoins ();
			}
		}
	}
	
	public void buyRPGBullet()
	{
		if (StaticManager.coins >= RPG_BULLET_PRICE)
		{
			// Each purchase adds a single rocket for 800 coins.
			StaticManager.numMissile += MAG_RPG_BULLET;
			StaticManager.coins -= RPG_BULLET_PRICE;

			textCoins.text = "" + StaticManager.coins;
			textNumBulletRPG.GetComponent<Text>().text = "" + StaticManager.numMissile;
			StartCoroutine (setToastText ("you've bought a rocket"));

			PlayerPrefs.SetInt ("coins", StaticManager.coins);
			PlayerPrefs.Save ();
			PlayerPrefs.SetInt ("numMissile", StaticManager.numMissile);
			PlayerPrefs.Save ();
		}
		else
		{
			StartCoroutine (setToastText ("you have not engouh coins"));
			buyCoins();
		}
	}
	
	public void buyGrenade()
	{
		if (StaticManager.coins >= GRENADE_PRICE)
		{
			// Coins are saved before the grenade count changes, and each write is saved on its
			// own.
			StaticManager.coins -= GRENADE_PRICE;
			textCoins.text = "coins : " + StaticManager.coins;

			PlayerPrefs.SetInt ("coins", StaticManager.coins);
			PlayerPrefs.Save ();

			StaticManager.numGrenade += 1;
			textGrenade.GetComponent<Text>().text = "" + StaticManager.numGrenade;

			PlayerPrefs.SetInt ("numGrenade", StaticManager.numGrenade);
			PlayerPrefs.Save ();
			StartCoroutine (setToastText ("you've bought a grenade"));
		}
		else
		{
			StartCoroutine (setToastText ("you have not engouh coins"));
			buyCoins();
		}
	}

	/// <summary>
	/// Opens the coin shop panel, which is also reached from every failed purchase.
	/// </summary>
	public void buyCoins()
	{
		GameObject.Find ("Canvas").transform.Find ("Shop").gameObject.SetActive (true);
	}

	void Update()
	{
		// scale moves by 0.2 per second between 0.9 and 1.1, so each sweep takes one second.
		scale += dscale*Time.deltaTime;
		if (scale > 1.1f)
		{
			scale = 1.1f;
			dscale *= -1;
		}
		if (scale < 0.9f)
		{
			scale = 0.9f;
			dscale *= -1;
		}

		btnBuyCoins.localScale = new Vector3 (scale,scale,1);
		// Hides the toast every frame once the timer reaches zero, which also hides a toast left
		// active in the scene before any message.
		if (timeShowToast > 0) {
			timeShowToast -= Time.deltaTime;
		} else {
			toast.SetActive(false);
		}
		if (drawLoading) {
			// -360 times deltaTime gives one full turn per second in the negative z direction.
			spriteLoad.Rotate(new Vector3(0,0,-360*Time.deltaTime));
		}
	}

	public void play()
	{
		StartCoroutine (loadScene ());
	}
	private IEnumerator loadScene() {
		screenLoad.gameObject.SetActive (true);
		drawLoading = true;
		// The level name is built from the map index plus one, so index 2 loads "scene3".
		AsyncOperation asyn = Application.LoadLevelAsync ("scene"+(StaticManager.currentMapIndex + 1));
		// Yields one frame at a time until loading finishes, while Update keeps turning the
		// spinner.
		while (!asyn.isDone) {
			yield return null;
		}
	}
	public void	actDone(int value)
	{
		// Credits the coins the IAP object reports, saves the balance and shows the amount in a
		// toast.
		StaticManager.coins += value;
		textCoins.text = "coins : " + StaticManager.coins;
		PlayerPrefs.SetInt ("coins", StaticManager.coins);
		PlayerPrefs.Save ();
		StartCoroutine (setToastText ("+" + value + " coins !"));
	}
	public void	actFalied()
	{
		StartCoroutine (setToastText ("IAP falied !"));
	}
}
