/*
 * Runs a semi-automatic hitscan pistol fired from touch zone 3. Update calls fireSemi, which
 * starts a shot, a reload or an empty click. A shot raycasts with slight spread, spawns pooled
 * Smoke or Blood, and sends ApplyDamage to enemies. bulletsLeft is the magazine and numBullet the
 * reserve; reloading moves rounds from reserve to magazine. The flags reloading, draw, isFiring
 * and playing keep these coroutines from overlapping, and StaticManager.canChangeWP blocks weapon
 * switching while a shot, reload or draw runs.
 */
using UnityEngine;

public class Pistol : MonoBehaviour
{
	public TouchController touchCtrl;

	public static int ZONE_FIRE = 3;

	public int damage = 50;

	public int bulletsPerMag = 50;

	private float fireRate = 0.1f;

	public float reloadTime = 3f;

	public float reloadAnimSpeed = 1.2f;

	public float drawTime = 1.5f;

	public float range = 250f;

	public float force = 200f;

	public float triggerTime = 0.86f;

	public float aimSpeed = 0.25f;

	public GameObject weaponAnim;

	public GameObject Blood;

	public GameObject untagged;

	public AudioClip soundDraw;

	public AudioClip soundEmpty;

	public AudioClip soundFire;

	public AudioClip soundReload;

	public LayerMask layerMask;

	public Renderer muzzleFlash;

	public Light muzzleLight;

	private Vector3 curVect;

	private int bulletsLeft;

	private int numBullet;

	private int m_LastFrameShot = -10;

	private float nextFireTime;

	private bool reloading;

	private bool draw;

	private bool playing;

	private bool isFiring;

	private float adjustMaxCroshairSize = 6f;

	private GameObject player;

	private bool flag;

	private void Start()
	{
		if (touchCtrl == null)
		{
			touchCtrl = GameObject.Find("ControlFreak").GetComponent<TouchController>();
		}
		player = GameObject.FindWithTag("Player");
		muzzleFlash.enabled = false;
		muzzleLight.enabled = false;
		weaponAnim.GetComponent<Animation>()["idle"].wrapMode = WrapMode.Loop;
	}

	private void Update()
	{
		TouchZone zone = touchCtrl.GetZone(ZONE_FIRE);
		// isFiring stays true for 0.3 s after each shot, so holding the zone fires at most about
		// once every 0.3 s.
		if (zone.UniPressed(true, false) && !isFiring)
		{
			fireSemi();
		}
		// Each shot sets fireRateValue to 2, and decay at 10.1 per second brings it to zero or
		// just below in about 0.2 s.
		if (CNMouseLook.fireRateValue > 0f)
		{
			CNMouseLook.fireRateValue -= 10.1f * Time.deltaTime;
		}
	}

	private void LateUpdate()
	{
		// The flash shows only on the frame of the shot, with a random roll around its forward
		// axis each time.
		if (m_LastFrameShot == Time.frameCount)
		{
			muzzleFlash.transform.localRotation = Quaternion.AngleAxis(UnityEngine.Random.value * 360f, Vector3.forward);
			muzzleFlash.enabled = true;
			muzzleLight.enabled = true;
		}
		else
		{
			muzzleFlash.enabled = false;
			muzzleLight.enabled = false;
		}
	}

	private void fireSemi()
	{
		// During a reload with rounds left, nothing happens. An empty magazine reloads if the
		// reserve has rounds, and otherwise gives an empty click.
		if (reloading || bulletsLeft <= 0)
		{
			if (bulletsLeft == 0)
			{
				if (numBullet <= 0)
				{
					StartCoroutine(OutOfAmmo());
				}
				else
				{
					StartCoroutine(Reload());
				}
			}
		}
		else
		{
			StartCoroutine(fireOneBullet());
		}
	}

	private System.Collections.IEnumerator fireOneBullet()
	{
		StaticManager.canChangeWP = false;
		// A shot during the draw animation or before nextFireTime is dropped; with an empty
		// magazine it plays the empty click instead.
		if (nextFireTime > Time.time || draw)
		{
			if (bulletsLeft <= 0)
			{
				StartCoroutine(OutOfAmmo());
			}
		}
		else
		{
			isFiring = true;
			// The x and y offsets are up to ±0.01 times triggerTime, so 0.86 gives at most ±0.0086
			// against a forward of 1, about half a degree.
			Vector3 direction = base.transform.TransformDirection(new Vector3(UnityEngine.Random.Range(-0.01f, 0.01f) * triggerTime, UnityEngine.Random.Range(-0.01f, 0.01f) * triggerTime, 1f));
			Vector3 position = base.transform.position;
			if (Physics.Raycast(position, direction, out var hitInfo, range, layerMask.value))
			{
				Vector3 point = hitInfo.point;
				Quaternion rot = Quaternion.FromToRotation(Vector3.forward, hitInfo.normal);
				if (hitInfo.rigidbody)
				{
					hitInfo.rigidbody.AddForceAtPosition(force * direction, hitInfo.point);
				}
				// Terrain hits get Smoke and Enemy hits get Blood plus damage; a hit with any
				// other tag gets only the physics push.
				if (hitInfo.transform.tag == "Terrain")
				{
					GameObject pooledObject = ObjectPooler.SharedInstance.GetPooledObject("Smoke");
					if (pooledObject != null)
					{
						pooledObject.SetActive(value: true);
						pooledObject.transform.position = point;
						pooledObject.transform.rotation = rot;
					}
				}
				if (hitInfo.transform.tag == "Enemy")
				{
					GameObject pooledObject2 = ObjectPooler.SharedInstance.GetPooledObject("Blood");
					if (pooledObject2 != null)
					{
						pooledObject2.SetActive(value: true);
						pooledObject2.transform.position = point;
						pooledObject2.transform.rotation = rot;
					}
					hitInfo.collider.SendMessage("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
				}
			}
			base.transform.parent.GetComponent<AudioSource>().PlayOneShot(soundFire);
			// LateUpdate compares this frame number to decide whether to show the muzzle flash.
			m_LastFrameShot = Time.frameCount;
			weaponAnim.GetComponent<Animation>().Rewind("shoot");
			weaponAnim.GetComponent<Animation>().Play("shoot");
			CNMouseLook.fireRateValue = 2f;
			bulletsLeft--;
			// The shared counter is the pistol's total of magazine and reserve, which DrawWeapon
			// later splits again.
			StaticManager.numBulletPistol--;
			CNController.textAmmo.text = string.Empty + bulletsLeft + " | " + numBullet;
			yield return new WaitForSeconds(0.3f);
			isFiring = false;
		}
		// If a draw is running, DrawWeapon1 turns switching back on when the draw animation ends.
		StaticManager.canChangeWP = !draw;
	}

	private System.Collections.IEnumerator OutOfAmmo()
	{
		// playing stops empty clicks from overlapping within 0.2 s.
		if (!reloading && !playing)
		{
			playing = true;
			AudioSource.PlayClipAtPoint(soundEmpty, base.transform.position);
			weaponAnim.GetComponent<Animation>().Rewind("shootlast");
			weaponAnim.GetComponent<Animation>().Play("shootlast");
			yield return new WaitForSeconds(0.2f);
			playing = false;
		}
	}

	private System.Collections.IEnumerator Reload()
	{
		if (!reloading)
		{
			StaticManager.canChangeWP = false;
			reloading = true;
			// With a full magazine the reload ends at once, with no animation, and only the flags
			// are reset.
			if (bulletsLeft != bulletsPerMag)
			{
				weaponAnim.GetComponent<Animation>()["reload"].speed = reloadAnimSpeed;
				weaponAnim.GetComponent<Animation>().CrossFade("reload");
				base.transform.parent.GetComponent<AudioSource>().PlayOneShot(soundReload);
				yield return new WaitForSeconds(reloadTime);
				weaponAnim.GetComponent<Animation>().CrossFade("idle");
				// With bulletsPerMag 50, a reserve of 120 gives 50 loaded and 70 left, and a
				// reserve of 30 gives 30 loaded and 0 left. bulletsLeft is overwritten, not added
				// to, which matches fireSemi reloading only when the magazine is empty.
				if (numBullet >= bulletsPerMag)
				{
					bulletsLeft = bulletsPerMag;
					numBullet -= bulletsPerMag;
				}
				else
				{
					bulletsLeft = numBullet;
					numBullet = 0;
				}
				CNController.textAmmo.text = string.Empty + bulletsLeft + " | " + numBullet;
			}
			reloading = false;
			StaticManager.canChangeWP = true;
		}
	}

	private void DrawWeapon()
	{
		// Only an empty magazine is refilled from the shared total; a partly filled one keeps its
		// count and reserve.
		if (bulletsLeft == 0)
		{
			numBullet = StaticManager.numBulletPistol;
			if (numBullet >= bulletsPerMag)
			{
				bulletsLeft = bulletsPerMag;
				numBullet -= bulletsPerMag;
			}
			else
			{
				bulletsLeft = numBullet;
				numBullet = 0;
			}
		}
		if (CNController.textAmmo != null)
		{
			CNController.textAmmo.text = string.Empty + bulletsLeft + " | " + numBullet;
		}
		StartCoroutine(DrawWeapon1());
	}

	/// <summary>
	/// New rounds go into the reserve only; the magazine changes on the next reload.
	/// </summary>
	public void addNewBullet(int value)
	{
		numBullet += value;
		CNController.textAmmo.text = string.Empty + bulletsLeft + " | " + numBullet;
	}

	private System.Collections.IEnumerator DrawWeapon1()
	{
		draw = true;
		StaticManager.canChangeWP = false;
		base.transform.parent.GetComponent<AudioSource>().PlayOneShot(soundDraw);
		weaponAnim.GetComponent<Animation>().Play("draw");
		// Clearing reloading after the draw lets firing and reloading resume even if an earlier
		// Reload never reached its own reset.
		yield return new WaitForSeconds(weaponAnim.GetComponent<Animation>()["draw"].length);
		draw = false;
		StaticManager.canChangeWP = true;
		reloading = false;
	}
}
