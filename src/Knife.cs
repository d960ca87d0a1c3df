/*
 * Melee weapon. A fire-zone press plays one of three stab animations at random, and half a second
 * later a forward raycast deals meleeDamage to whatever lies within meleeAttackRange, spawning a
 * terrain or enemy effect for those tags. Unlike Grenade there is no selected flag, so attacks can
 * start whenever this component is active. inAttack keeps only one swing running at a time.
 * DrawWeapon blocks weapon switching for the one-second draw.
 */
using System.Collections;
using UnityEngine;

public class Knife : MonoBehaviour {
	public TouchController touchCtrl;
	public GameObject weaponAnim;
	public GameObject meleeHitUntagged;
	public GameObject meleeHitEnemy;
	bool inAttack;
	public AudioClip soundAxeSlash;
	public bool selected = false;
	private string idleAnim = "idle";
	public float meleeAttackRange = 3.0f;
	public float meleeDamage = 300;
	public LayerMask layerMask;
	string[] axeHit = new string[]{"stabmiss","stab","midsplash"};
	string DrawAnimation= "draw";
	public float force = 400;
	// Use this for initialization
	void Start () {
		if(touchCtrl == null){
			touchCtrl = GameObject.Find("ControlFreak").GetComponent<TouchController>();
		}
		inAttack = false;
		if (CNController.textAmmo != null) {
			CNController.textAmmo.text = "00";
		}
	}
	
	// Update is called once per frame
	void Update () {
			TouchZone zoneFire = touchCtrl.GetZone(WeaponPistolAndScar.ZONE_FIRE);
			if (zoneFire.UniPressed(true, false) && !inAttack) {
				StartCoroutine("MeleeAttack");
				inAttack = true;
			}
	}
	
	private IEnumerator MeleeAttack() {
		// Random.Range with int arguments excludes the upper bound, so the index is 0, 1 or 2.
		weaponAnim.GetComponent<Animation>().CrossFade(axeHit[Random.Range(0,3)]);
		yield return new WaitForSeconds(0.5f);
		transform.parent.GetComponent<AudioSource>().PlayOneShot(soundAxeSlash);
		StartCoroutine("MeleeAttackHit");
	}
	
	private IEnumerator MeleeAttackHit() {
		Vector3 direction = transform.TransformDirection(0,0,1);
		
		RaycastHit hit;
		if (Physics.Raycast (transform.position, direction, out hit, 1000, layerMask.value)) {
			Vector3 hitPoint = hit.point;
			Quaternion impactObjectRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
			// The ray reaches up to 1000 units, but only hits closer than meleeAttackRange (3 by
			// default) take effect.
			if (hit.distance < meleeAttackRange) {
				if(hit.rigidbody) {
					hit.rigidbody.AddForceAtPosition(force * direction, hit.point);
				}
				if (hit.transform.tag == "Terrain") {
					GameObject bulletImpact = Instantiate(meleeHitUntagged, hitPoint, impactObjectRotation);
					bulletImpact.transform.position = hit.point;
					// Nudged 0.02 along the surface normal so the effect sits just off the
					// surface.
					bulletImpact.transform.localPosition += 0.02f * hit.normal; 
				}
				if (hit.transform.tag == "Enemy") {
					Destroy(Instantiate(meleeHitEnemy, hitPoint, impactObjectRotation), 1.2f);
				}
				// Sent for every hit in range, whatever its tag; receivers without ApplyDamage are
				// skipped.
				hit.collider.SendMessageUpwards("ApplyDamage", meleeDamage, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		weaponAnim.GetComponent<Animation>().CrossFade(idleAnim);
		yield return new WaitForSeconds(0.5f);
		// About 0.5 s of wind-up plus 0.5 s here, so one swing takes roughly a second.
		inAttack = false;
	}
	
	void DrawWeapon () {
		if (CNController.textAmmo != null) {
			CNController.textAmmo.text = "00";
		}
		
		StartCoroutine("DrawWeapon1");
	}
	
	IEnumerator DrawWeapon1() {
		// While this is false, WeaponManager ignores the switch zone.
		StaticManager.canChangeWP = false;
		weaponAnim.GetComponent<Animation>().Rewind(DrawAnimation);
		weaponAnim.GetComponent<Animation>().Play(DrawAnimation);
		yield return new WaitForSeconds(1f);
		StaticManager.canChangeWP = true;
	}
}
