/*
 * Runs a rifle fired from a touch zone: each press goes through fireSemi's cooldown check,
 * fireOneBullet raycasts a slightly scattered shot, and an empty magazine leads to either a reload
 * or an empty click. Ammo is kept in two counters, the loaded magazine and the reserve, with
 * StaticManager.numBulletAka47 as the shared total, and the HUD shows them as "magazine |
 * reserve". Drawing, reloading and each shot toggle StaticManager.canChangeWP so that weapon
 * switching waits for them. LateUpdate shows the muzzle flash only on the frame a shot was
 * recorded.
 */
using UnityEngine;
using System.Collections;

public class AKA47 : MonoBehaviour
{
    public TouchController touchCtrl;

    public int damage = 50;

    public int bulletsPerMag = 50;

    public int magazines = 5;

    public float fireRate = 0.1f;

    public float reloadTime = 3.0f;

    public float reloadAnimSpeed = 1.2f;

    public float drawTime = 1.5f;

    public float range = 250.0f;

    public float force = 200.0f;

    public float triggerTime = 1.05f;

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

    /// <summary>
    /// Frame number of the most recent shot, which LateUpdate compares with the current frame; the
    /// start value of -10 keeps the flash off before the first shot.
    /// </summary>
    int m_LastFrameShot = -10;

    bool aiming = false;

    Vector3 curVect;

    int bulletsLeft;

    int numBullet;

    float nextFireTime;

    bool reloading;

    bool draw = false;

    bool playing = false;

    float adjustMaxCroshairSize = 6f;

    bool isFiring = false;

    GameObject player;

    bool flag =false;
    public const int ZONE_FIRE = 3;
    public const int ZONE_SWITCH = 2;


    void Start()
    {
        // The touch controller can be assigned in the inspector; otherwise it is looked up by
        // object name, so that object must exist in the scene.
        if (touchCtrl == null)
        {
            touchCtrl = GameObject.Find("ControlFreak").GetComponent<TouchController>();
        }

        player = GameObject.FindWithTag("Player");

        muzzleFlash.enabled = false;
        muzzleLight.enabled = false;

        // All four clips start at 0.6 speed; Reload later overrides the reload clip's speed with
        // reloadAnimSpeed.
        weaponAnim.GetComponent<Animation>()["idle"].wrapMode = WrapMode.Loop;
        weaponAnim.GetComponent<Animation>()["idle"].speed = 0.6f;

        weaponAnim.GetComponent<Animation>()["draw"].speed = 0.6f;

        weaponAnim.GetComponent<Animation>()["shoot"].speed = 0.6f;

        weaponAnim.GetComponent<Animation>()["reload"].speed = 0.6f;
    }

    void Update()
    {

        TouchZone z_fire = touchCtrl.GetZone(ZONE_FIRE);
        // bulletsLeft is checked after fireSemi has run, so the shot that empties the magazine
        // does not set isFiring.
        if (z_fire.UniPressed(true, false))
        {
            fireSemi();
            if (bulletsLeft > 0)
            {
                isFiring = true;
            }
        }
        
        // Recoil value shared with the camera look. Each shot adds 1.2 and it decays at 10.1 per
        // second, so five quick shots (6.0) fade in roughly 0.6 seconds. Decay stops once the
        // value reaches zero or slightly below.
        if (CNMouseLook.fireRateValue > 0)
        {
            CNMouseLook.fireRateValue -= 10.1f * Time.deltaTime;
        }
    }

    void FixedUpdate()
    {
        // isFiring is cleared while the cooldown from the last shot is still pending.
        if (nextFireTime > Time.time)
        {
            isFiring = false;
        }
    }

    void LateUpdate()
    {
        if (m_LastFrameShot == Time.frameCount)
        {
            // A random roll around the barrel axis makes each flash look different from the last.
            muzzleFlash.transform.localRotation = Quaternion.AngleAxis(Random.value * 360, Vector3.forward);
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

        // A reload in progress or an empty magazine blocks the shot. When the magazine is empty,
        // the reserve decides between a reload and the empty click; during a reload with rounds
        // still loaded, the method simply returns.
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

            return;
        }
        // If the cooldown ran out more than one fireRate ago, nextFireTime is pulled to just
        // before now, so the loop fires a single shot and does not catch up on missed ones. With
        // fireRate 0.1: a shot at 1.0 sets 1.1; a press at 1.05 does nothing; a press at 1.12
        // fires and sets 1.22; a press at 5.0 resets the value to 5.0 minus the frame time and
        // fires.
        if (Time.time - fireRate > nextFireTime)
        {
            nextFireTime = Time.time - Time.deltaTime;
        }

        while (nextFireTime < Time.time)
        {
            // Weapon switching is blocked while the shot coroutine starts, and opened again unless
            // a draw still holds it.
            StaticManager.canChangeWP = false;
            StartCoroutine(fireOneBullet());
            // With a positive fireRate this moves the next allowed time past now, which ends the
            // loop after one pass.
            nextFireTime = Time.time + fireRate;
            StaticManager.canChangeWP = !draw;
        }
    }


    IEnumerator fireOneBullet()
    {

        // StartCoroutine runs this body at once, before fireSemi advances nextFireTime, so the
        // check passes for a shot fireSemi has just allowed; what it actually stops is shooting
        // during a draw.
        if (nextFireTime > Time.time || draw)
        {

            if (bulletsLeft <= 0)
            {

                StartCoroutine(OutOfAmmo());
            }

            yield break;

        }

        // Add some inaccuracy
        Vector3 direction = transform.TransformDirection(new Vector3
            (Random.Range(-0.01f, 0.01f) * triggerTime, Random.Range(-0.01f, 0.01f) * triggerTime, 1));
        // The scatter above uses offsets within ±0.0105 against a forward of 1 at the default
        // triggerTime of 1.05 (about ±0.6 degrees), turned into world space by this transform.
        Vector3 position = transform.position;

            RaycastHit hit;

            // Only layers in layerMask are hit, up to range units away; a miss still plays the
            // shot and uses up a round below.
            if (Physics.Raycast(position, direction, out hit, range, layerMask.value))
            {

                Vector3 point = hit.point;

                Quaternion bulletRotation = Quaternion.FromToRotation(Vector3.forward, hit.normal);

                // A Terrain hit gets a bullet mark parented to the hit object, so the mark follows
                // that object if it moves. ApplyDamage goes to any receiver up the hierarchy and
                // is skipped quietly if none exists.
                if (hit.transform.tag == "Terrain")
                {

                    GameObject mark = Instantiate(untagged, point, bulletRotation);

                    hit.collider.SendMessageUpwards("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);

                    mark.transform.parent = hit.transform;
                }

                // An Enemy hit applies the same damage and shows blood that is removed after 1.2
                // seconds; objects with any other tag take no damage and get no mark.
                if (hit.transform.tag == "Enemy")
                {

                    hit.collider.SendMessageUpwards("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);


                    GameObject blood = Instantiate(Blood, point, bulletRotation);
                    Destroy(blood, 1.2f);
                }
            }

            transform.parent.GetComponent<AudioSource>().PlayOneShot(soundFire);

            m_LastFrameShot = Time.frameCount;

            weaponAnim.GetComponent<Animation>().Rewind("shoot");

            weaponAnim.GetComponent<Animation>().Play("shoot");

            // The magazine and the shared total both drop, so the total stays equal to magazine
            // plus reserve for DrawWeapon to split again later.
            bulletsLeft--;
            StaticManager.numBulletAka47--;
            CNController.textAmmo.text = "" + bulletsLeft + " | " + numBullet;

            CNMouseLook.fireRateValue += 1.2f;

            yield return new WaitForSeconds(0.6f);
	}
    
    IEnumerator OutOfAmmo()
    {

        // The playing flag stops repeated empty presses from stacking clicks within 0.2 seconds,
        // and no click plays during a reload.
        if (!reloading && !playing)
        {
            playing = true;

            transform.parent.GetComponent<AudioSource>().PlayOneShot(soundEmpty);

            weaponAnim.GetComponent<Animation>().Rewind("shoot");

            weaponAnim.GetComponent<Animation>().Play("shoot");

            yield return new WaitForSeconds(0.2f);

            playing = false;
        }

    }

    IEnumerator Reload()
    {

        // Taps made during a reload start coroutines that exit here, so only one refill happens.
        if (!reloading)
        {
            StaticManager.canChangeWP = false;
            reloading = true;

            weaponAnim.GetComponent<Animation>()["reload"].speed = reloadAnimSpeed;

            weaponAnim.GetComponent<Animation>().Play("reload", PlayMode.StopAll);

            transform.parent.GetComponent<AudioSource>().PlayOneShot(soundReload);

            yield return new WaitForSeconds(reloadTime);
            // The refill replaces the magazine count; fireSemi starts a reload only at zero, so no
            // loaded round is lost. With bulletsPerMag 50, a reserve of 70 becomes 50 loaded and
            // 20 in reserve, and the next reload gives 20 and 0.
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
            CNController.textAmmo.text = "" + bulletsLeft + " | " + numBullet;
            reloading = false;
            StaticManager.canChangeWP = true;
            isFiring = false;
        }

    }

    /// <summary>
    /// CNController.incAmmo sends this after it has already raised StaticManager.numBulletAka47, so
    /// only the local reserve and the HUD change here.
    /// </summary>
    public void addNewBullet(int value)
    {
        numBullet += value;
        CNController.textAmmo.text = "" + bulletsLeft + " | " + numBullet;

    }

    /// <summary>
    /// Refills from the shared total only when the magazine is empty, so a partly loaded magazine
    /// keeps its count; a total of 120 gives 50 loaded and 70 in reserve.
    /// </summary>
    void DrawWeapon()
    {
        if (bulletsLeft == 0)
        {

            numBullet = StaticManager.numBulletAka47;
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
        // textAmmo is assigned in CNController.Start, so it can still be null if this runs first.
        if(CNController.textAmmo != null) { 
            CNController.textAmmo.text = "" + bulletsLeft + " | " + numBullet;
        }
        StartCoroutine(DrawWeapon1());
    }

    IEnumerator DrawWeapon1()
    {

        // draw makes fireOneBullet refuse shots until drawTime has passed; clearing reloading at
        // the end lets firing resume even if a reload never finished.
        draw = true;
        StaticManager.canChangeWP = false;
        transform.parent.GetComponent<AudioSource>().PlayOneShot(soundDraw);

        weaponAnim.GetComponent<Animation>().Play("draw");

        yield return new WaitForSeconds(drawTime);

        draw = false;
        reloading = false;
        StaticManager.canChangeWP = true;
    }
}
