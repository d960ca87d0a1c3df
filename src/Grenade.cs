/*
 * Throws grenade prefabs while selected, drawing on the shared StaticManager.numGrenade count.
 * Update polls the fire zone and starts ThrowGrenade, which plays the throw animation, spawns a
 * physics grenade through SpawnGrenade and then lowers the count. When the count reaches zero,
 * Update hands control back to the WeaponManager. DrawWeapon sets selected only after its
 * one-second draw animation, so nothing fires before then.
 */
using System.Collections;
using UnityEngine;

public class Grenade : MonoBehaviour {
	public TouchController touchCtrl;
	public GameObject weaponAnim;
	public GameObject meleeHitUntagged;
	public GameObject meleeHitEnemy;
	bool inAttack;
	public AudioClip soundAxeSlash;
	public bool selected = false;
	private string idleAnim = "Idle";
	public float meleeAttackRange = 3.0f;
	public float meleeDamage = 300;
	public LayerMask layerMask;
	private string Throw = "Throw";
	private string DrawAnimation= "Draw";
	public float force = 400;
	public GameObject grenade;
	public WeaponManager scriptWpManager;
	Transform posThrow;
	// Use this for initialization
	void Start () {
		if(touchCtrl == null){
			touchCtrl = GameObject.Find("ControlFreak").GetComponent<TouchController>();
		}
		inAttack = false;
		posThrow = transform.Find ("posThrow");
	}

	// Update is called once per frame
	void Update () {
		if (selected) {
			// A negative count is clamped to 0, and the manager is asked for the next weapon, so
			// nothing below runs without a grenade.
			if(StaticManager.numGrenade <= 0){
				StaticManager.numGrenade = 0;
				scriptWpManager.changeWeapon();
				return;
			}
			CNController.textAmmo.text = "" + StaticManager.numGrenade;
			TouchZone zoneFire = touchCtrl.GetZone(Pistol.ZONE_FIRE);
			// inAttack stays set until ThrowGrenade ends about 0.6 s later, so extra presses in
			// that window are ignored.
			if (zoneFire.JustUniPressed() && !inAttack) {
				StartCoroutine("ThrowGrenade");
				inAttack = true;
			}
			
		}
	}
	
	private IEnumerator ThrowGrenade() {
		weaponAnim.GetComponent<Animation>().Play(Throw, PlayMode.StopAll);
		transform.parent.GetComponent<AudioSource>().PlayOneShot(soundAxeSlash);
		yield return new WaitForSeconds(0.1f);
		StartCoroutine("SpawnGrenade");
		yield return new WaitForSeconds(0.5f);
		weaponAnim.GetComponent<Animation>().CrossFade(idleAnim);
		inAttack = false;
		// The count drops only at the end of the throw, after the grenade has already been
		// spawned.
		StaticManager.numGrenade -= 1;
	}
	
	private IEnumerator SpawnGrenade() {
		Vector3 direction = transform.TransformDirection(0,0,1);
		GameObject instantGrenade = Instantiate (grenade, posThrow.position, posThrow.rotation);
		// A forward push of 220 plus a fixed 50 upward lifts the throw into an arc.
		instantGrenade.GetComponent<Rigidbody> ().AddForce (direction * 220 + new Vector3(0,50,0));
		// Stops the new grenade from colliding with the capsule of the player it spawns next to.
		Physics.IgnoreCollision(instantGrenade.GetComponent<CapsuleCollider> (),GameObject.FindWithTag("Player").GetComponent<CapsuleCollider> ());
		yield return new WaitForSeconds(0.5f);
	}
	
	public void addNewBullet(int value) {
		CNController.textAmmo.text = "" + StaticManager.numGrenade;
	}
	
	void DrawWeapon () {
		if (CNController.textAmmo != null) {
			CNController.textAmmo.text = "" + StaticManager.numGrenade;
		}
		
		StartCoroutine("DrawWeapon1");
	}
	
	IEnumerator DrawWeapon1() {
		weaponAnim.GetComponent<Animation>().Stop();
		weaponAnim.GetComponent<Animation>().CrossFade(DrawAnimation);
		yield return new WaitForSeconds(1f);
		selected = true;
	}
	
	void Deselect() {
		selected = false;
	}
}
