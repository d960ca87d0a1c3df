/*
 * Runs the map-selection screen: Start looks up its UI objects under "Canvas" by name, shows the
 * map at StaticManager.currentMapIndex and shows the unlock button only for a locked map. A map
 * counts as unlocked when PlayerPrefs key "Map"+index is nonzero, and map 0 is always open.
 * nextMap and prevMap move the shared index within 0..4 and refresh the price, the unlock button
 * and the visible map. unLockMap opens a question box whose yes button spends coins on the unlock,
 * and actDone and actFalied answer the IAP object this script hands itself to in Start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;

public class SelectMapScript : MonoBehaviour, IMyAction 
{
	Transform scroll;
	GameObject toast;
	GameObject unLockButton;
	public static Text textCoins;
	Text textPrice;

	Text textLap;
	Text textCPU;
	private bool loading = false;
	private Transform spriteLoad;
	private Transform spriteLoadImage;
	/// <summary>
	/// Unlock prices indexed by map index, so map 2 costs 30000; the entry for map 0 only feeds the
	/// price text, because map 0 is never locked.
	/// </summary>
	int [] priceMap = new int[] {10000,15000,30000,45000,68000};
	GameObject [] maps;
	public static event Action showInterstitial;
	GameObject btnBuyCoins;
	float scale = 1;
	/// <summary>
	/// Update moves scale by 0.25 per second between 0.8 and 1.1, so one sweep of 0.3 takes 1.2
	/// seconds.
	/// </summary>
	float dscale = 0.25f;
	void Start () 
	{
		btnBuyCoins = GameObject.Find ("Canvas").transform.Find ("ButtonBuyCoins").gameObject;
		spriteLoad = GameObject.Find("Canvas").transform.Find ("Image");
		spriteLoadImage = spriteLoad.Find ("Image");
		scroll =  GameObject.Find ("Canvas").transform.Find ("MapScroll");
		// MapScroll must have children named map1 to map5, because Find returns null for a missing
		// child and reading .gameObject from null throws.
		maps = new GameObject[5];
		for (int i = 0; i < 5; i++) {
			maps[i] = scroll.Find ("map"+(i+1)).gameObject;
		}
		unLockButton = GameObject.Find ("Canvas").transform.Find ("UnLock").gameObject;
		textCoins = GameObject.Find ("Canvas").transform.Find ("TextCoins").Find ("Image").Find ("Text").gameObject.GetComponent<Text> ();
		textCoins.text = "Coins:" + StaticManager.coins;
		textPrice = GameObject.Find ("Canvas").transform.Find ("UnLock").Find ("TextPrice").GetComponent<Text> ();
		// currentMapIndex must already be in 0..4 here, or the priceMap lookup throws.
		textPrice.text = "" + priceMap[StaticManager.currentMapIndex] + " coins";
		toast = GameObject.Find ("Canvas").transform.Find ("ImageToast").gameObject;
		updateShowCurrentMap ();
		// The unlock button shows only for a map above 0 with no saved unlock flag.
		if (PlayerPrefs.GetInt ("Map"+StaticManager.currentMapIndex, 0) == 0 && StaticManager.currentMapIndex > 0) {
			unLockButton.SetActive (true);
		} else
			unLockButton.SetActive (false);

		StaticManager.myIAP.setObjRefrense (this);

	}
	void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			back ();
		}
		scale += dscale*Time.deltaTime;
		if (scale > 1.1f)
		{
			scale = 1.1f;
			dscale *= -1;
		}
		if (scale < 0.8f)
		{
			scale = 0.8f;
			dscale *= -1;
		}
		
		btnBuyCoins.transform.localScale = new Vector3 (scale,scale,1);
		if (loading) {
			spriteLoad.gameObject.SetActive(true);
			// The step angle is Time.time, so each frame turns the spinner further than the one
			// before.
			spriteLoadImage.Rotate(new Vector3(0,0,Time.time));
		}
	}

	public void race()
	{
		if(PlayerPrefs.GetInt ("Map"+StaticManager.currentMapIndex, 0) == 0 &&  StaticManager.currentMapIndex > 0)
		{
			toast.SetActive(true);
			StartCoroutine (waitShowToast ("This map is locked"));
		}
		else
			StartCoroutine (raceWait());
	}
	public IEnumerator raceWait()
	{
		// The lock is checked again inside the coroutine, and an open map loads "selectlevel"
		// after 0.1 seconds.
		if(PlayerPrefs.GetInt ("Map"+StaticManager.currentMapIndex, 0) != 0 ||  StaticManager.currentMapIndex == 0)
		{
			yield return new WaitForSeconds(0.1f);
			Application.LoadLevel("selectlevel");
		}
		else
		{
			toast.SetActive(true);
			StartCoroutine (waitShowToast ("This map is locked"));
		}
	}
	public void updateShowCurrentMap(){
		for (int i = 0; i < 5; i++) {
			maps[i].SetActive(false);
		}
		// Hides all five maps first so that only the current one stays visible.
		maps [StaticManager.currentMapIndex].SetActive (true);
	}
	public void nextMap()
	{
		StaticManager.currentMapIndex ++;
		// Clamped at 4, so nextMap on the last map leaves the selection unchanged.
		if (StaticManager.currentMapIndex > 4)
			StaticManager.currentMapIndex = 4;
		textPrice.text = "" + priceMap[StaticManager.currentMapIndex] + " coins";
		if (PlayerPrefs.GetInt ("Map"+StaticManager.currentMapIndex, 0) == 0 &&  StaticManager.currentMapIndex > 0) {
			unLockButton.SetActive (true);
		} else
			unLockButton.SetActive (false);
		updateShowCurrentMap ();
	}
	public void prevMap()
	{
		StaticManager.currentMapIndex --;
		if (StaticManager.currentMapIndex < 0)
			StaticManager.currentMapIndex = 0;
		textPrice.text = "" + priceMap[StaticManager.currentMapIndex] + " coins";
		if (PlayerPrefs.GetInt ("Map"+StaticManager.currentMapIndex, 0) == 0  && StaticManager.currentMapIndex > 0) {
			unLockButton.SetActive (true);
		} else
			unLockButton.SetActive (false);
		updateShowCurrentMap ();
	}
	public void unLockMap()
	{
		GameObject.Find ("Canvas").transform.Find ("ImageBoxQuestion").gameObject.SetActive (true);
	}
	public void yes()
	{
		// With enough coins, the price is deducted, and both the new balance and the unlock flag
		// are saved; otherwise a toast appears and the coin shop opens. The question box closes in
		// both cases.
		if (StaticManager.coins >= priceMap [StaticManager.currentMapIndex]) {
			StaticManager.coins -= priceMap [StaticManager.currentMapIndex];
			PlayerPrefs.SetInt("coins", StaticManager.coins);
			PlayerPrefs.Save();
			
			PlayerPrefs.SetInt("Map"+StaticManager.currentMapIndex, 1);
			PlayerPrefs.Save();
			unLockButton.SetActive(false);
			textCoins.text = "Coins:" + StaticManager.coins;
		}
		else
		{
			toast.SetActive(true);
			StartCoroutine (waitShowToast ("You have not engough coins!"));
			buyCoins();
		}
		GameObject.Find ("Canvas").transform.Find ("ImageBoxQuestion").gameObject.SetActive (false);
	}
	IEnumerator waitShowToast(string str)
	{
		toast.transform.Find ("Text").GetComponent<Text> ().text = str;
		// Every call hides the toast after 4 seconds, so an older coroutine can hide a newer
		// message before its 4 seconds are up.
		yield return new WaitForSeconds(4);
		toast.SetActive(false);
	}
	public void no()
	{
		GameObject.Find ("Canvas").transform.Find ("ImageBoxQuestion").gameObject.SetActive (false);
	}
	public void setting()
	{
		GameObject.Find ("Canvas").transform.Find ("Setting").gameObject.SetActive (true);
	}
	public void back()
	{
		if (Advertisement.IsReady()) {
			Advertisement.Show();
		}
		Application.LoadLevel("menu");
	}
	public void buyCoins()
	{
		GameObject.Find ("Canvas").transform.Find ("Shop").gameObject.SetActive (true);
	}
	public void actDone(int value)
	{
		// Adds the bought coins and saves the balance before updating the text and showing a
		// toast.
		StaticManager.coins += value;
		PlayerPrefs.SetInt("coins", StaticManager.coins);
		PlayerPrefs.Save();
		textCoins.text = "coins : " + StaticManager.coins;
		toast.SetActive(true);
		StartCoroutine (waitShowToast ("+" + value + " coins !"));
	}
	public void	actFalied()
	{
		toast.SetActive(true);
		StartCoroutine (waitShowToast ("IAP falied !"));
	}
	
}
