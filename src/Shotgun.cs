using UnityEngine;
using System.Collections;

/// <summary>
/// Each shot casts five pellet rays and then blocks firing for two seconds. The magazine and
/// reserve counts are kept here and shown as "magazine | reserve", for example "5 | 10".
/// </summary>
public class ShotGun : MonoBehaviour
{
	
	public	int			damage = 50;																	// Damage inflicted by each bullet.
	public	int			bulletsPerMag = 5;																// Number of bullets in weapon's magazine.
	
	private	float		fireRate = .1f;																	// Number of seconds between each shot.
	public	float 		reloadTime = 3.0f;																// Duration of the reload animation in seconds.
	public	float 		reloadAnimSpeed = 1.2f;															// Speed of the reload animation.
	public	float 		drawTime = 1.5f;																// Duration of the draw animation in seconds.
	
	public	float		range = 250.0f;																	// Maximum distance the gun can fire.

	public	float		force = 200.0f;																	// Force the bullets apply to the rigidbody they hit.
	
	private	Vector3 	curVect;																		// Random direction of each bullet.
	private	int			bulletsLeft;																	// Bullets left in the magazine.
	private	int			numBullet;																		// Bullets left in the reserve.
	
	private	float		nextFireTime;																	// Next time this weapon can fire.
	
	private	bool		reloading	= false;															// Can't fire if this is true.
	
	private	bool		draw		= false;															// Can't fire if this is true.
	
	private	bool		playing		= false;															// Simple bool to control the "Click" sound, so it does not spam it.

	private	bool		isFiring	= false;
	private	GameObject	mainCamera;
	private	GameObject	player;
	public	TouchController touchCtrl;
	public	GameObject	weaponAnim;																		// Animation on the gun to be played, may be optional for you if your guns do not have an animation.
	
	public	GameObject	Blood;																			// Blood prefab that we'll instantiate when the bullet hit somebody.
	public	GameObject	untagged;																		// Prefab that we'll instantiate when the bullet hits the terrain.
	
	public	AudioClip	soundDraw;																		// Draw sound.
	public	AudioClip	soundEmpty;																		// Out of ammo sound.
	public	AudioClip	soundFire;																		// Gun fire sound.
	public	AudioClip	soundReload;																	// Reload sound.
	public	AudioClip	soundPump;																		// Pump sound.
	
	public	LayerMask	layerMask;																		// Raycasting layer, useful when you want to ignore certains parts of a model you have imported, such as weapons.
	
	public	Renderer	muzzleFlash;																	// Muzzle flash shown when firing. Change this if you want to use something like a particle system
	public	Light		muzzleLight;																	// Muzzle flash light
	
	
	/// <summary>
	/// Frame of the last shot. Starting at -10 means it never matches a frame count, so no flash
	/// shows before the first shot.
	/// </summary>
	private	int			m_LastFrameShot	= -10;	
	
	bool	flag = false;
	bool	isFire = false;
	void Start ()
	{
		if (touchCtrl == null) {
			touchCtrl = GameObject.Find ("ControlFreak").GetComponent <TouchController> ();
		}
		mainCamera = GameObject.FindWithTag ("MainCamera");
		player = GameObject.FindWithTag ("Player");
		this.muzzleFlash.enabled = false;
		this.muzzleLight.enabled = false;
	}
	
	void Update()
	{
		// Holding the fire zone fires again as soon as isFire clears, so a held press gives one shot
		// per two-second cycle.
		TouchZone	zone	= touchCtrl.GetZone (WeaponPistolAndScar.ZONE_FIRE);
		if (zone.UniPressed ()) {
			if (!isFire){
				fireSemi ();
			}
		}
		// The recoil value decays at 10.1 per second and each shot adds 1.2, so it is gone after
		// about 0.12 s. It can end slightly below zero.
		if (CNMouseLook.fireRateValue > 0) {
			CNMouseLook.fireRateValue -= 10.1f *Time.deltaTime;
		}
	}
	
	void LateUpdate()
	{
		// The flash and light show only on the frame the shot was fired and are hidden on every
		// other frame.
		if (m_LastFrameShot == Time.frameCount)
		{
			muzzleFlash.transform.localRotation = Quaternion.AngleAxis(Random.value * 360, Vector3.forward);		//Another way to rotate the muzzle flash. You may need to change the axis to see it correctly.
			muzzleFlash.enabled = true;
			muzzleLight.enabled = true;
		}
		else
		{
			muzzleFlash.enabled = false;
			muzzleLight.enabled = false;
		}
	}
	
	void fireSemi()
	{

		if (reloading || draw) 
		{
			return;
		}
		
		// An empty magazine never fires. The press starts a reload if the reserve has shells, or
		// plays the empty click if it does not.
		if (bulletsLeft <= 0) // If the weapon is trying to fire with no bullets left in the magazine.
		{
			if (numBullet <= 0)
			{
				StartCoroutine(OutOfAmmo());											// Play the out of ammo sound.
			}
			else
			{
				StartCoroutine(Reload());				
			}
			return;
		}	
		
		StartCoroutine(fireOneBullet());
	}
	
	IEnumerator fireOneBullet(){
		// Weapon switching stays blocked until the pump sound at the end of the cycle.
		StaticManager.canChangeWP = false;

		isFire = true;


		// There are five pellets per shot, whatever bulletsPerMag is. The random offset is up to
		// ±0.05 on x and y against 1 forward, which is about 2.9 degrees of spread.
		for (int i = 0; i < 5; i++) {
			Vector3 curForward = this.gameObject.transform.TransformDirection(new Vector3(Random.Range(-0.01f, 0.01f) * 5f, Random.Range(-0.01f, 0.01f) * 5f, 1f));				// Add a random spread to the ray, as bullets in reality tend to not go exactly where the gun is pointing when firing.
			RaycastHit hitray;
			// Rays start at the parent's position. The parent must also carry the AudioSource used
			// for every sound.
			Vector3 pos1 = this.gameObject.transform.parent.position;
			
			if (Physics.Raycast(pos1, curForward, out hitray, range, layerMask.value))											// Our ray.
			{
				
				Vector3			pos				= hitray.point;															// Position where the bullet made impact.
				Quaternion		normalRotation	= Quaternion.FromToRotation(Vector3.forward, hitray.normal);			// Bullet rotation (Roatate towards the direction of the impact point's normal).
				
				if(hitray.transform.tag == "Terrain")																			// If the object that we hit is the terrain.
				{
					GameObject go = Instantiate(untagged, pos, normalRotation);					// Instantiate the "untagged" prefab at the impact point, with the correct rotation.
					hitray.collider.SendMessageUpwards("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
					// Parenting the impact effect to the hit object makes it follow that object.
					go.transform.parent = hitray.transform;
				}
				if(hitray.transform.tag == "Enemy")																			// If the object that we hit is an enemy.
				{
					// Each pellet that hits sends its own damage, so five hits on one enemy
					// deliver 5 × 50 = 250.
					hitray.collider.SendMessageUpwards("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
					GameObject blood = Instantiate(Blood, pos, normalRotation);
					Destroy(blood, 1.2f);
				}
			}
		}
	
		this.gameObject.transform.parent.GetComponent<AudioSource>().PlayOneShot(soundFire);											// Play the "Fire" sound.
		m_LastFrameShot = Time.frameCount;
		
		weaponAnim.GetComponent<Animation>().Rewind("Fire");
		weaponAnim.GetComponent<Animation>().Play("Fire");
		
		// One shell is used per shot, whether or not any pellet hit. The shared count drops as
		// well, and DrawWeapon reads it back as the total shells carried.
		bulletsLeft --;
		StaticManager.numBulletShotGun--;
		CNMouseLook.fireRateValue += 1.2f;
		CNController.textAmmo.text = ""+bulletsLeft+" | "+numBullet;
		// isFire stays true for these two seconds, and this wait is what limits the rate of fire.
		yield return new WaitForSeconds(2f);
		this.gameObject.transform.parent.GetComponent<AudioSource>().PlayOneShot(soundPump);											// Play the "Pump" sound.
		isFire = false;
		StaticManager.canChangeWP = true;
	}
	IEnumerator OutOfAmmo()
	{
		// playing suppresses repeated clicks for 0.2 s while the button is held.
		if (!reloading && !playing)																								// If our Magazine is empty and we are not reloading or playing the sound of an empty magazine.
		{
			playing = true;																										// Start playing.
			this.gameObject.transform.parent.GetComponent<AudioSource>().PlayOneShot(soundEmpty);	
			weaponAnim.GetComponent<Animation>().Rewind("Fire");
			weaponAnim.GetComponent<Animation>().Play("Fire");
			yield return new WaitForSeconds(0.2f);																				// Wait for the empty clip to be over.
			playing = false;																									// Reset the bool.
		}
	}
	

	IEnumerator Reload()
	{
		if (!reloading)																											// If we are not reloading and we can reload.
		{	
			StaticManager.canChangeWP = false;
			reloading	= true;																									// Make it not able to do other stuff like firing while we are reloading.
			
			// Start playing the reload animation.
			
			weaponAnim.GetComponent<Animation>().Play("Start_Reload");
			yield return new WaitForSeconds(weaponAnim.GetComponent<Animation>()["Start_Reload"].length);				
			
			// Insert plays five times whatever the reserve holds. The counts change only after the
			// whole sequence ends.
			for (int i = 0; i < 5; i++) {
				weaponAnim.GetComponent<Animation>().Play("Insert");
				this.gameObject.transform.parent.GetComponent<AudioSource>().PlayOneShot(soundReload);	
				yield return new WaitForSeconds(weaponAnim.GetComponent<Animation>()["Insert"].length);	
			}

			weaponAnim.GetComponent<Animation>().Play("After_Reload");
			this.gameObject.transform.parent.GetComponent<AudioSource>().PlayOneShot(soundPump);	
			// While the reload animation is not over, keep the bool "reloading" true so we can't do other stuff.
			yield return new WaitForSeconds(weaponAnim.GetComponent<Animation>()["After_Reload"].length);	
			
				// Reload runs only with an empty magazine, so the counts are overwritten, not
				// added to. A reserve of 7 gives 5 | 2, and a reserve of 3 gives 3 | 0.
				if(numBullet >= bulletsPerMag)																						// If we have more bullets than the the number of bullets in a magazine.
				{
					bulletsLeft			= bulletsPerMag;																		// Fill the current magazine with bulletsPerMag.
					numBullet	-= bulletsPerMag;																			// Remove those bullets from the reserve.
				}
				else
				{
					bulletsLeft			= numBullet;																			// Else fill the magazine with the number of bullets left in the reserve.
					numBullet	= 0;																							// Remove the bullets from the reserve (no bullets left).
				}
			CNController.textAmmo.text = ""+bulletsLeft+" | "+numBullet;
			reloading			= false;
			StaticManager.canChangeWP = true;
		}
	}
	
	/// <summary>
	/// This adds to the reserve only. The magazine fills on the next reload.
	/// </summary>
	public void addNewBullet(int value){
		numBullet += value;
		CNController.textAmmo.text = ""+bulletsLeft+" | "+numBullet;
	}
	
	void DrawWeapon()																											// Enable the weapon.
	{
		// The counts are rebuilt from the shared total only when the magazine is empty. Otherwise
		// the counts already held are kept.
		if (bulletsLeft == 0)
		{
			numBullet = StaticManager.numBulletShotGun;
			if(numBullet >= bulletsPerMag)																						// If we have more bullets than the the number of bullets in a magazine.
			{
				bulletsLeft			= bulletsPerMag;																		// Fill the current magazine with bulletsPerMag.
				numBullet	-= bulletsPerMag;																			// Remove those bullets from the reserve.
			}
			else
			{
				bulletsLeft			= numBullet;																			// Else fill the magazine with the number of bullets left in the reserve.
				numBullet	= 0;																							// Remove the bullets from the reserve (no bullets left).
			}
		}
		if (CNController.textAmmo!=null) {
			CNController.textAmmo.text = ""+bulletsLeft+" | "+numBullet;
		}
		StartCoroutine (DrawWeapon1());							// Play the draw/unholster animation.
	}
	
	IEnumerator DrawWeapon1()																											// Enable the weapon.
	{
		draw = true;
		StaticManager.canChangeWP = false;
		this.gameObject.transform.parent.GetComponent<AudioSource>().PlayOneShot(soundDraw);											// Play the "Draw" sound.
		weaponAnim.GetComponent<Animation>().Play("Draw");												// Play the draw/unholster animation.
		yield return new WaitForSeconds(weaponAnim.GetComponent<Animation>()["Draw"].length);	
		draw = false;
		// Clearing reloading here means a reload coroutine stopped before its end cannot leave the
		// gun unable to fire.
		reloading = false;
		StaticManager.canChangeWP = true;
	}
}
