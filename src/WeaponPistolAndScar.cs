/*
 * Hitscan gun with a magazine (bulletsLeft) and a reserve (numBullet). Update polls the fire zone
 * and calls fireSemi, which limits shots to one per fireRate and starts fireOneBullet. That
 * coroutine raycasts with slight spread, damages and marks what it hits, and records the frame so
 * LateUpdate shows the muzzle flash for that frame only. An empty magazine leads to Reload or an
 * empty click. DrawWeapon refills from StaticManager.numBulletM4a1 and locks firing and weapon
 * switching for drawTime.
 */
using UnityEngine;
using System.Collections;
public class WeaponPistolAndScar : MonoBehaviour {
	
	public TouchController touchCtrl;
	public GameObject weaponAnim;
	public GameObject Blood;
	public GameObject untagged;
	
	//Sounds
	public AudioClip soundDraw;
	public AudioClip soundEmpty;
	public AudioClip soundFire;
	public AudioClip soundReload;

	public LayerMask layerMask;

	public Renderer muzzleFlash;
	public Light muzzleLight;

	/// <summary>
	/// Knife and WeaponManager also use these zone indices.
	/// </summary>
	public const int ZONE_FIRE = 3;
	public const int ZONE_SWITCH = 2;

	
	//Attributes
	public int damage = 50;
	bool aiming = false;
	Vector3 curVect;
	public int bulletsPerMag = 50;
	private int bulletsLeft;
	private int numBullet;
	public float fireRate = 0.1f;
	float nextFireTime = 0;
	bool reloading = false;
	bool draw = false;
	bool playing = false;
	public float reloadTime = 3f;
	public float reloadAnimSpeed = 1.2f;
	public float drawTime = 1.5f;
	public float range = 250f;
	public float force = 200f;
	public float triggerTime = 1.05f;
	public float aimSpeed = 0.25f;

	GameObject player;


	/// <summary>
	/// Starts well before frame 0 so LateUpdate never mistakes the first frames for a shot.
	/// </summary>
	int m_LastFrameShot = -10;
	
	// Use this for initialization
	void Start () {
		if(touchCtrl == null){
			touchCtrl = GameObject.Find("ControlFreak").GetComponent<TouchController>();
		}
		player = GameObject.FindWithTag("Player");
		muzzleFlash.enabled = false;
		muzzleLight.enabled = false;
		weaponAnim.GetComponent<Animation>()["idle"].wrapMode = WrapMode.Loop;
	}
	
	// Update is called once per frame
	void Update () {
		TouchZone zoneFire = touchCtrl.GetZone(ZONE_FIRE);

		if(zoneFire.UniPressed(true, false)){
			fireSemi();
		}

		if (CNMouseLook.fireRateValue > 0f) {
			// Each shot adds 1.2 and this drains 10.1 per second, so firing every 0.1 s (10 shots,
			// +12) still grows the value by about 1.9 per second.
			CNMouseLook.fireRateValue -= 10.1f * Time.deltaTime;
		}
	}

	void LateUpdate() {
		if (m_LastFrameShot == Time.frameCount) {
			muzzleFlash.transform.localRotation = Quaternion.AngleAxis(Random.value * 360, Vector3.forward);
			muzzleFlash.enabled = true;
			muzzleLight.enabled = true;
		} else {
			muzzleFlash.enabled = false;
			muzzleLight.enabled = false;
		}
	}
	
	void fireSemi() {
		// With an empty magazine this reloads if any reserve remains, and otherwise plays the
		// empty click; during a reload with rounds left it just returns.
		if (reloading || bulletsLeft <= 0) {
			if (bulletsLeft == 0) {
				if (numBullet <= 0) {
					StartCoroutine (OutOfAmmo ());
				} else {
					StartCoroutine (Reload());
				}
			}
			return;
		}
		// If more than fireRate has passed, this restarts one frame back instead of catching up,
		// so the loop fires once. For example, with fireRate 0.1, nextFireTime 5.1 and the time
		// now 7.0, it becomes 7.0 minus deltaTime, one shot fires, and then it becomes 7.1.
		if (Time.time - fireRate > nextFireTime)
			nextFireTime = Time.time - Time.deltaTime;
		while (nextFireTime < Time.time) {
			StaticManager.canChangeWP = false;
			// StartCoroutine runs fireOneBullet up to its first yield at once, so its check still
			// sees the old nextFireTime; the next line then ends the loop.
			StartCoroutine(fireOneBullet());
			nextFireTime = Time.time + fireRate;
			StaticManager.canChangeWP = !draw;
		}
	}
	
	IEnumerator fireOneBullet() {


		if (nextFireTime > Time.time || draw == true) {
			if (bulletsLeft <= 0) {
				StartCoroutine (OutOfAmmo ());
			}
			yield break;
		}
		
		//check if we hit
		Vector3 direction = transform.TransformDirection(new Vector3(Random.Range(-0.01f,0.01f) * triggerTime, Random.Range(-0.01f,0.01f) * triggerTime, 1));

		Vector3 position = transform.position;
		RaycastHit hit;
		
		if (Physics.Raycast (position, direction, out hit, range, layerMask.value)) {

			Vector3 hitPoint = hit.point;
			Quaternion impactObjectRotation = Quaternion.FromToRotation (Vector3.forward, hit.normal);
			if (hit.transform.tag == "Terrain") {
				GameObject bulletImpact = Instantiate(untagged, hitPoint, impactObjectRotation);
				hit.collider.SendMessageUpwards ("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
				bulletImpact.transform.parent = hit.transform;
			}
			if (hit.transform.tag == "Enemy") {
				hit.collider.SendMessageUpwards ("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
				var hitParticle = Instantiate (Blood, hitPoint, impactObjectRotation);
				Destroy (hitParticle, 1.2f);
			}
		}

		transform.parent.GetComponent<AudioSource>().PlayOneShot(soundFire);
		m_LastFrameShot = Time.frameCount;
		
		weaponAnim.GetComponent<Animation>().Rewind("shoot1");
		weaponAnim.GetComponent<Animation>().Play("shoot1");
		bulletsLeft--;
		// The shared StaticManager.numBulletM4a1 count also drops with each shot; DrawWeapon later
		// reads it.
		StaticManager.numBulletM4a1--;
		CNController.textAmmo.text =  ""+ bulletsLeft +" | "+numBullet;
		CNMouseLook.fireRateValue += 1.2f;
		yield return null;
	}
	
	IEnumerator OutOfAmmo() {
		if (!reloading && !playing) {
			playing = true;
			transform.parent.GetComponent<AudioSource>().PlayOneShot(soundEmpty);
			weaponAnim.GetComponent<Animation>().Rewind("shoot1");
			weaponAnim.GetComponent<Animation>().Play("shoot1");
			yield return new WaitForSeconds (0.2f);
			playing = false;
		}
	}
	
	IEnumerator Reload() {
		if (reloading == false) {
			this.reloading = true;
			weaponAnim.GetComponent<Animation>()["reload"].speed = reloadAnimSpeed;
			weaponAnim.GetComponent<Animation>().CrossFade("reload");
			
			transform.parent.GetComponent<AudioSource>().PlayOneShot(soundReload);
			yield return new WaitForSeconds(reloadTime);
			weaponAnim.GetComponent<Animation>().CrossFade("idle");
			// For example, with bulletsPerMag 50, a reserve of 70 gives 50 and 20, and a reserve
			// of 20 gives 20 and 0. bulletsLeft is overwritten, not added to, because fireSemi
			// reloads only at zero.
			if(numBullet >= bulletsPerMag) {
				bulletsLeft = bulletsPerMag;
				numBullet -= bulletsPerMag;
			} else {
				bulletsLeft = numBullet;
				numBullet = 0;
			}
			
			
			CNController.textAmmo.text = "" + bulletsLeft+" | "+numBullet;
			this.reloading = false;
		}
	}

	public void addNewBullet (int value) {
		numBullet += value;
		CNController.textAmmo.text =  ""+ bulletsLeft +" | "+numBullet;
	}
	
	void DrawWeapon () {
		// Only an empty magazine is refilled from the shared count; otherwise the magazine and
		// reserve from the last draw are kept.
		if (bulletsLeft == 0) {
			numBullet = StaticManager.numBulletM4a1;
			if(numBullet >= bulletsPerMag) {
				bulletsLeft = bulletsPerMag;
				numBullet -= bulletsPerMag;
			} else {
				bulletsLeft = numBullet;
				numBullet = 0;
			}
		}
		if (CNController.textAmmo != null) {
			CNController.textAmmo.text = "" + bulletsLeft+" | "+numBullet;
		}
		
		StartCoroutine(DrawWeapon1());
	}
	
	IEnumerator DrawWeapon1() {
		draw = true;
		StaticManager.canChangeWP = false;
		transform.parent.GetComponent<AudioSource>().PlayOneShot(soundDraw);
		weaponAnim.GetComponent<Animation>().Play("draw");
		yield return new WaitForSeconds(drawTime);
		draw = false;
		// Coroutines stop when the object is deactivated, so a reload cut off by a weapon switch
		// would leave reloading set; clearing it here lets the weapon fire again.
		reloading = false;
		StaticManager.canChangeWP = true;
	}

}
