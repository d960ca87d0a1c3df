/*
 * Keeps one weapon object from weaponArr active at a time. Start shows the weapon at the static
 * currentIndexWeapon. changeWeapon, triggered by the switch touch zone or by Grenade when it runs
 * out, steps to the next usable slot, deactivates the rest and sends DrawWeapon to the new one.
 * Because the index is static, it carries over the next time this component starts.
 */
using UnityEngine;
using System.Collections;

public class WeaponManager : MonoBehaviour {

	public TouchController touchCtrl;
	static public GameObject currentWeapon = null;
	public GameObject[] weaponArr;
	static public int currentIndexWeapon;
	private bool flag = false;

	// Use this for initialization
	void Start () {
		if(touchCtrl == null){
			touchCtrl = GameObject.Find("ControlFreak").GetComponent<TouchController>();
		}
		for(int i = 0; i < weaponArr.Length; i++){
			weaponArr[i].SetActive(false);
		}
		currentWeapon = weaponArr[currentIndexWeapon];
		weaponArr [currentIndexWeapon].SetActive (true);
		weaponArr [currentIndexWeapon].SendMessage("DrawWeapon", SendMessageOptions.DontRequireReceiver);
	}

	public void changeWeapon() {
		// Slots 2 to 7 are skipped while their weapon isn't owned or, for slot 7, while no
		// grenades remain; any other index is accepted as is. For example, from slot 1 with no
		// AK47 but an M4a1, the index moves to 2 and then stops at 3.
		currentIndexWeapon++;
		bool flag = false;
		while (flag == false) {
			switch (currentIndexWeapon) {
			case 2:
				if (StaticManager.hasAK47 == false) {
					currentIndexWeapon++;
				} else {
					flag = true;
				}
				break;
			case 3:
				if (StaticManager.hasM4a1 == false) {
					currentIndexWeapon++;
				} else {
					flag = true;
				}
				break;
			case 4:
				if (StaticManager.hasShotGun == false) {
					currentIndexWeapon++;
				} else {
					flag = true;
				}
				break;
			case 5:
				if (StaticManager.hasSniper == false) {
					currentIndexWeapon++;
				} else {
					flag = true;
				}
				break;
			case 6:
				if (StaticManager.hasRPG == false) {
					currentIndexWeapon++;
				} else {
					flag = true;
				}
			
				break;
			case 7:
				if (StaticManager.numGrenade <= 0) {
					currentIndexWeapon++;
				} else {
					flag = true;
				}
				break;
			default:
				flag = true;
				break;
			}
		}
		// Wrapping happens after the skip loop, so slot 0 is taken without any check.
		if (currentIndexWeapon > weaponArr.Length - 1) {
			currentIndexWeapon = 0;
		}

		for(int i = 0; i < weaponArr.Length; i++){
			weaponArr[i].SetActive(false);
		}
		touchCtrl.GetZone (4).Hide ();
		weaponArr [currentIndexWeapon].SetActive (true);
		// In Knife and WeaponPistolAndScar, DrawWeapon starts a draw routine that clears
		// StaticManager.canChangeWP until the animation ends.
		weaponArr [currentIndexWeapon].SendMessage ("DrawWeapon", SendMessageOptions.DontRequireReceiver);
		currentWeapon = weaponArr[currentIndexWeapon];
	}

	// Update is called once per frame
	void Update () {
		// The switch zone changes weapons only while canChangeWP is set, and draw animations clear
		// that flag.
		TouchZone zoneSwitch = touchCtrl.GetZone(WeaponPistolAndScar.ZONE_SWITCH);
		if (zoneSwitch.JustUniPressed(false, true) && StaticManager.canChangeWP) {
			changeWeapon();
		}
	}

	private IEnumerable wait() {
		yield return new WaitForSeconds (0.8f);
	}

	private void DeselectWeapon () {
		for(int i = 0; i < weaponArr.Length; i++){
			weaponArr[i].SendMessage("Deselect", SendMessageOptions.DontRequireReceiver);
			weaponArr[i].SetActive(false);
		}
	}

}
