/*
 * Moves the player from a touch stick and a jump zone, keeps the HUD in step with the shared game
 * state in StaticManager, and sells first-aid kits and ammo for coins. Start finds the HUD texts
 * and publishes them through static fields that other scripts write to, and stores the instance in
 * ins for the static showToast. Grounding comes from the physics loop: FixedUpdate clears grounded
 * after each step, and OnCollisionStay sets it again while something is in contact. Purchases
 * write coins and counts to PlayerPrefs at once, and actDone and actFalied receive the results of
 * purchases made through StaticManager.myIAP.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent (typeof (Rigidbody))]

public class CNController : MonoBehaviour,IMyAction
{

    public const float ROTATE_SPEED = 15f;

    public TouchController touchCtrl;

    GameObject mainCameraGO;

    /// <summary>
    /// Because it is cleared at the end of every FixedUpdate, it reflects only the contacts
    /// reported since the last physics step.
    /// </summary>
    public bool grounded;

    public bool sliding;

    RaycastHit hit;

    Transform myTransform;
    float rayDistance;


    public GameObject playerWeapons;



    bool isMoving = false;

    public float movementSpeed = 5;

    public float inAirControl = 0.1f;

    public float maxVelocityChange = 10.0f;

    public float jumpHeight = 2.0f;

    public float gravity = 20.0f;


    public float speed = 10.0f;

    public float walkSpeed = 8.0f;

    public bool limitDiagonalSpeed = true;

    public AudioClip[] concrete;

    public const int ZONE_JUMP = 1;
    public const int ZONE_SWITCH = 2;
    public const int ZONE_FIRE = 3;



    Transform transformCam;

    public GameObject deadPlayer;

    /// <summary>
    /// HUD references filled in Start and shared with other scripts; the weapon scripts, for
    /// example, write ammo text. They stay null until Start has run.
    /// </summary>
    public static UnityEngine.UI.Text textCoins,textHP,textHPInc;

    public static RectTransform rectHP;

    public static UnityEngine.UI.Text textAmmo;

    public static Text textLevel;

    public static Text textEnemy;
    public static GameObject ammoInfo;

    public  GameObject textToast;

    /// <summary>
    /// The most recent instance to run Start; showToast goes through it.
    /// </summary>
    public static CNController ins;

    bool step = true;

    public float audioStepLengthWalk = 1f;

    public  AudioClip painSound;

    public AudioClip die;

    public GameObject bloodParticle;

    void Start()
    {
        if (touchCtrl == null)
        {
            touchCtrl = GameObject.Find("ControlFreak").GetComponent<TouchController>();        
        }
        transformCam = GameObject.FindWithTag("MainCamera").transform;
        myTransform = transform;

        GetComponent<Rigidbody>().freezeRotation = true;
        // Half the capsule height plus 0.1 lets a ray from the transform's position reach just
        // past the feet; a height of 2 gives 1.1.
        rayDistance = GetComponent<CapsuleCollider>().height * 0.5f + 0.1f;
        ins = this;
        // This child lookup replaces the tagged camera found above, so a child named MainCamera
        // must exist.
        transformCam = transform.Find("MainCamera");

        // Each named lookup under Canvas/Hub fails with a null reference if that child is missing.
        Transform transformHub = GameObject.Find("Canvas").transform.Find("Hub");

        textLevel = transformHub.Find("TextLevel").gameObject.GetComponent<UnityEngine.UI.Text>();
        textEnemy = transformHub.Find("TextEnemy").gameObject.GetComponent<Text>();
        textCoins = transformHub.Find("Money").Find("Text").gameObject.GetComponent<Text>();
        textHP = transformHub.Find("HP").Find("Text").gameObject.GetComponent<Text>();
        rectHP = transformHub.Find("HP").Find("ImageHP").gameObject.GetComponent<RectTransform>();
        textHPInc = transformHub.Find("HPInc").Find("Text").gameObject.GetComponent<Text>();

        textToast = transformHub.Find("TextToast").gameObject;
        textToast.SetActive(false);

        ammoInfo = transformHub.Find("Bullet").gameObject;
        textAmmo = ammoInfo.transform.Find("Text").gameObject.GetComponent<Text>();

        textEnemy.text = "Enemy : " + StaticManager.numEnemy;
        textLevel.text = "Level " + StaticManager.level;
        textHPInc.text = "" + StaticManager.numEmergency;
        textCoins.text = "" + StaticManager.coins;
        // HP is shown against a fixed maximum of 1600, and the bar scales to HP/1600, so 800 HP
        // gives half width.
        textHP.text = "" + StaticManager.HP+ "/1600";
        rectHP.localScale = new Vector3((float)StaticManager.HP / 1600, 1f, 1f);
        // Hands this object, as an IMyAction, to the purchase handler; results come back through
        // actDone and actFalied.
        StaticManager.myIAP.setObjRefrense(this);
    }

 

    void FixedUpdate()
    {
        // Walking moves the transform directly and does not set Rigidbody velocity, so ground
        // movement builds up no physics momentum.
        if (grounded)
        {
            Vector2 locs = touchCtrl.GetStick(0).GetVec();
            float inputX = locs.x;
            float inputZ = locs.y;

			// isMoving decides, in OnCollisionStay, between the run and idle animations and
			// whether footsteps play.
			if(inputX != 0f || inputZ != 0f){
                isMoving = true;
			}else{
                isMoving = false;
			}
            // If both horizontal and vertical are used simultaneously, limit speed (if allowed), so the total doesn't exceed normal move speed
            float inputModifyFactor = (inputX != 0.0f && inputZ != 0.0f && limitDiagonalSpeed) ? .7071f : 1.0f;

            Vector3 movement = new Vector3(inputX * inputModifyFactor, 0, inputZ * inputModifyFactor);

            // The stick's y drives forward. Turning the input by the camera and then zeroing y
            // keeps walking level when the camera pitches; a stick of (1,1) with the diagonal
            // limit on becomes about (0.71, 0.71) before speed is applied.
            movement = transformCam.TransformDirection(movement);

            movement *= speed;
            movement.y = 0;
            transform.position += movement * Time.deltaTime;

            TouchZone z_jump = touchCtrl.GetZone(ZONE_JUMP);

            // A jump needs a jump-zone press and a downward ray that hits something within
            // rayDistance. The force of mass times 150 acts for one physics step; with the default
            // 0.02 s step, that adds about 3 units per second of upward speed whatever the mass.
            if (grounded && z_jump.UniPressed(false, false) && 
                Physics.Raycast(transform.position, -Vector3.up, out hit, rayDistance))
            {
                grounded = false;
                GetComponent<Rigidbody>().AddForce(new Vector3(0, GetComponent<Rigidbody>().mass * 150, 0));

            }
            // speed is reset to walkSpeed on every grounded step, so any other value lasts for one
            // step only.
            speed = walkSpeed;
        }
        else
        {
            // Aerial Control
            Vector2 locs = touchCtrl.GetStick(0).GetVec();
            // In the air the stick still pushes along camera directions, scaled by inAirControl
            // (0.1 by default), and here the camera's vertical component is kept.
            Vector3 aerialvel = new Vector3(locs.x, 0, locs.y);
            aerialvel = transformCam.TransformDirection(aerialvel) * inAirControl;
            transform.position += aerialvel * Time.deltaTime;

        }
        grounded = false;
    }
    IEnumerator WalkOnCMap()
    {
        // step stays false while a clip plays, so OnCollisionStay starts at most one footstep at a
        // time, spaced audioStepLengthWalk seconds apart.
        step = false;
       
			GetComponent<AudioSource>().clip = concrete[UnityEngine.Random.Range(0, concrete.Length)];
			GetComponent<AudioSource>().volume = 1f;
			GetComponent<AudioSource>().Play();
			yield return new WaitForSeconds(audioStepLengthWalk);
        
       
        step = true;
    }

    void OnCollisionStay(Collision col)
    {

        // FixedUpdate clears grounded after each step, so it stays true only while a contact goes
        // on.
        grounded = true;


        // Any collider in contact counts, not only the floor. While moving, the run animation
        // crossfades in and a footstep starts once the previous one has finished.
        if (isMoving)
        {
            playerWeapons.GetComponent<Animation>().CrossFade("Run");

            if (step)
            {
                StartCoroutine(WalkOnCMap());
            }    
        }
        else
        {
            playerWeapons.GetComponent<Animation>().CrossFade("IdleBreath");
        }

        
        
    }


    void HitJumpPad(float velocity)
    {
        // Adds the value to the world z velocity, not to the upward component.
        GetComponent<Rigidbody>().velocity += new Vector3(0, 0, velocity);
    }
    
    float CalculateJumpVerticalSpeed()
    {
        // From v² = 2gh: the defaults h = 2 and g = 20 give √80, about 8.94.
        return Mathf.Sqrt(2 * jumpHeight * gravity);
    }



    public void damage(int dam)
    {
       
        PlayerDamage(dam);
    }

    /// <summary>
    /// The pain sound and the blood play on every hit, even after death; only the HP change is
    /// skipped once HP is zero or less.
    /// </summary>
    public void PlayerDamage(int dam)
    {
        GetComponent<AudioSource>().PlayOneShot(painSound, 1f);
        Vector3 direction = transformCam.rotation * new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-2.0f, -1.8f), 1);
        // Blood spawns in front of the camera: with the camera facing world forward and a random y
        // near -1.9, the offset from the player is about (2x, 0.6, 2), where x is the random
        // sideways value.
        Instantiate(bloodParticle, transform.position + new Vector3(direction.x, 2.5f, direction.z) + direction, transformCam.rotation);

        if (StaticManager.HP <= 0)
        {
            return;
        }
        StaticManager.HP -= dam;
        textHP.text = "" + StaticManager.HP + "/1600";
        rectHP.localScale = new Vector3((float)StaticManager.HP / 1600, 1f, 1f);

        // Death clamps HP to 0, disables every MonoBehaviour under the player (this one included),
        // hides all renderers and places deadPlayer in the same position and rotation.
        if (StaticManager.HP <= 0)
        {
            StaticManager.HP = 0;
            textHP.text = "0/1600";
            rectHP.localScale = new Vector3(0f, 1f, 1f);
            MonoBehaviour[] scripts = gameObject.GetComponentsInChildren<MonoBehaviour>();
            foreach (MonoBehaviour script in scripts)
            {
                if (script)
                {
                    script.enabled = false;
                }
            }
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in renderers)
            {
                rend.enabled = false;
            }
            deadPlayer.transform.position = transform.position;
            deadPlayer.transform.rotation = transform.rotation;
            deadPlayer.SetActive(true);

            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

            foreach (GameObject enemy in enemies)
            {
                enemy.SendMessage("stopAttack");
            }
            StartCoroutine(showGameOver());
        }
    }



	IEnumerator showQC(){
		
		yield return new WaitForSeconds(1);
    }

	IEnumerator showGameOver(){
        // Weapon data is saved before the 2-second delay; after it, touch input is turned off and
        // the game-over panel is shown.
        StaticManager.setInfoWeapons();
        yield return new WaitForSeconds(2);
		GameObject.Find("ControlFreak").GetComponent<TouchController>().enabled = false;

        GameObject.Find("Canvas").transform.Find("PanelGameOver").gameObject.SetActive(true);
		StartCoroutine(showQC());
	}


  
    /// <summary>
    /// Static so other scripts can show a toast without a reference; it relies on ins, which Start
    /// sets.
    /// </summary>
    public static void showToast(string str)
    {
        
        ins.textToast.GetComponent<Text>().text = str;
        ins.StartCoroutine(ins.showT());
    }

    public IEnumerator showT()
    {
       
        textToast.SetActive(true);
        yield return new WaitForSeconds(2);
        textToast.SetActive(false);
    }

    /// <summary>
    /// There are three outcomes. At exactly 1600 HP, or with no kits left, coins buy one kit, or
    /// the shop opens if there are too few coins. Otherwise one kit is used for 600 HP, capped at
    /// 1600, so 1200 HP becomes 1600 and not 1800.
    /// </summary>
    public void incHP()
    {
      
        if (StaticManager.HP == 1600)
        {
            if (StaticManager.coins >= ShopActionScript.FIRST_AID_KIT_PRICE)
            {
                StaticManager.coins -= ShopActionScript.FIRST_AID_KIT_PRICE;
				StaticManager.numEmergency++;
                // Coins and kit count are written to PlayerPrefs at once, so the purchase is kept
                // across restarts.
                PlayerPrefs.SetInt("coins", StaticManager.coins);
                PlayerPrefs.Save();
                PlayerPrefs.SetInt("numEmergency", StaticManager.numEmergency);
                PlayerPrefs.Save();
                textHPInc.text = "" + StaticManager.numEmergency;
                textCoins.text = "" + StaticManager.coins;

                showToast("+1 Emergency!");
            }
            else
            {
                showShopBuyCoins();


            }

            return;
        }

		if (StaticManager.numEmergency <= 0)
        {
            
            if (StaticManager.coins >= ShopActionScript.FIRST_AID_KIT_PRICE)
            {
                StaticManager.coins -= ShopActionScript.FIRST_AID_KIT_PRICE;
                StaticManager.numEmergency++;
                PlayerPrefs.SetInt("coins", StaticManager.coins);
                PlayerPrefs.Save();
                PlayerPrefs.SetInt("numEmergency", StaticManager.numEmergency);
                PlayerPrefs.Save();
                textHPInc.text = "" + StaticManager.numEmergency;
                textCoins.text = "" + StaticManager.coins;

                showToast("+1 Emergency!");
            }
            else
            {
                showShopBuyCoins();
            }

            return;
        }
        StaticManager.numEmergency--;
        StaticManager.HP += 600;
        if(StaticManager.HP > 1600)
        {
            StaticManager.HP = 1600;
        }

        // Only HP and kit count change here; coins stay the same and are simply redrawn.
        PlayerPrefs.SetInt("HP", StaticManager.HP);
        PlayerPrefs.SetInt("numEmergency", StaticManager.numEmergency);
        PlayerPrefs.Save();
        rectHP.localScale = new Vector3((float)StaticManager.HP / 1600, 1f, 1f);
        textCoins.text = "" + StaticManager.coins;
        textHPInc.text = "" + StaticManager.numEmergency;
        textHP.text = "" + StaticManager.HP + "/1600";

    }


    public void showShopBuyCoins()
    {
        // timeScale 0 pauses physics and every WaitForSeconds, so toasts and other timed
        // coroutines freeze until the scale is set back.
        Time.timeScale = 0;
        GameObject.Find("Canvas").transform.Find("Shop").gameObject.SetActive(true);
    }


    public void incAmmo()
    {

        // As the case bodies show, indexes 1 to 7 map to pistol, AKA47, M4a1, shotgun, sniper, RPG
        // and grenade; any other index buys nothing. Each case charges the price, raises the
        // shared total and saves both, then sends addNewBullet so the held weapon can update its
        // own reserve; DontRequireReceiver lets a weapon without that method ignore the message.
        switch (WeaponManager.currentIndexWeapon)
        {

            case 1:
                if (StaticManager.coins >= ShopActionScript.PISTOL_BULLET_PRICE)
                {
                    StaticManager.coins -= ShopActionScript.PISTOL_BULLET_PRICE;
                    PlayerPrefs.SetInt("coins", StaticManager.coins);
                    PlayerPrefs.Save();
                    StaticManager.numBulletPistol += ShopActionScript.MAG_PISTOL_BULLET;
                    PlayerPrefs.SetInt("numBulletPistol", StaticManager.numBulletPistol);
                    PlayerPrefs.Save();
                    textCoins.text = "" + StaticManager.coins;

                    showToast("+ " + ShopActionScript.MAG_PISTOL_BULLET + " Pistol bullet!");
                    WeaponManager.currentWeapon.SendMessage("addNewBullet", ShopActionScript.MAG_PISTOL_BULLET, SendMessageOptions.DontRequireReceiver);
                    
                }
                else
                {
                    showShopBuyCoins();
                }
                break;
            case 2:
                if (StaticManager.coins >= ShopActionScript.AKA47_BULLET_PRICE)
                {
                    StaticManager.coins -= ShopActionScript.AKA47_BULLET_PRICE;
                    PlayerPrefs.SetInt("coins", StaticManager.coins);
                    PlayerPrefs.Save();
                    StaticManager.numBulletAka47 += ShopActionScript.MAG_AKA47_BULLET;
                    PlayerPrefs.SetInt("numBulletAka47", StaticManager.numBulletAka47);
                    PlayerPrefs.Save();
                    textCoins.text = "" + StaticManager.coins;

                    showToast("+ " + ShopActionScript.MAG_AKA47_BULLET + " Aka47 bullet!");
                    // For the AKA47 this raises both StaticManager.numBulletAka47 and the weapon's
                    // reserve, which keeps its total equal to magazine plus reserve.
                    WeaponManager.currentWeapon.SendMessage("addNewBullet", ShopActionScript.MAG_AKA47_BULLET, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    showShopBuyCoins();
                }
                break;
            case 3:
                if (StaticManager.coins >= ShopActionScript.M4A1_BULLET_PRICE)
                {
                    StaticManager.coins -= ShopActionScript.M4A1_BULLET_PRICE;
                    PlayerPrefs.SetInt("coins", StaticManager.coins);
                    PlayerPrefs.Save();
                    StaticManager.numBulletM4a1 += ShopActionScript.MAG_M4A1_BULLET;
                    PlayerPrefs.SetInt("numBulletM4a1", StaticManager.numBulletM4a1);
                    PlayerPrefs.Save();
                    textCoins.text = "" + StaticManager.coins;

                    showToast("+ " + ShopActionScript.MAG_M4A1_BULLET + " M4a1 bullet!");
                    WeaponManager.currentWeapon.SendMessage("addNewBullet", ShopActionScript.MAG_M4A1_BULLET, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    showShopBuyCoins();
                }
                break;
            case 4:
                if (StaticManager.coins >= ShopActionScript.SHOTGUN_BULLET_PRICE)
                {
                    StaticManager.coins -= ShopActionScript.SHOTGUN_BULLET_PRICE;
                    PlayerPrefs.SetInt("coins", StaticManager.coins);
                    PlayerPrefs.Save();
                    StaticManager.numBulletShotGun += ShopActionScript.MAG_SHOTGUN_BULLET;
                    PlayerPrefs.SetInt("numBulletShotGun", StaticManager.numBulletShotGun);
                    PlayerPrefs.Save();
                    textCoins.text = "" + StaticManager.coins;

                    showToast("+ " + ShopActionScript.MAG_SHOTGUN_BULLET + " bullet for shotgun !");
                    WeaponManager.currentWeapon.SendMessage("addNewBullet", ShopActionScript.MAG_SHOTGUN_BULLET, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    showShopBuyCoins();
                }
                break;
            case 5:
                if (StaticManager.coins >= ShopActionScript.SNIPER_BULLET_PRICE)
                {
                    StaticManager.coins -= ShopActionScript.SNIPER_BULLET_PRICE;
                    PlayerPrefs.SetInt("coins", StaticManager.coins);
                    PlayerPrefs.Save();
                    StaticManager.numBulletSniper += ShopActionScript.MAG_SNIPER_BULLET;
                    textCoins.text = "" + StaticManager.coins;
                    PlayerPrefs.SetInt("numBulletSniper", StaticManager.numBulletSniper);
                    PlayerPrefs.Save();
                    showToast("+ " + ShopActionScript.MAG_SNIPER_BULLET + " bullet for awp sniper !");
                    WeaponManager.currentWeapon.SendMessage("addNewBullet", ShopActionScript.MAG_SNIPER_BULLET, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    showShopBuyCoins();
                }
                break;
            case 6:
                if (StaticManager.coins >= ShopActionScript.RPG_BULLET_PRICE)
                {
                    StaticManager.coins -= ShopActionScript.RPG_BULLET_PRICE;
                    PlayerPrefs.SetInt("coins", StaticManager.coins);
                    PlayerPrefs.Save();
                    StaticManager.numMissile += ShopActionScript.MAG_RPG_BULLET;
                    PlayerPrefs.SetInt("numMissile", StaticManager.numMissile);
                    PlayerPrefs.Save();
                    textCoins.text = "" + StaticManager.coins;

                    showToast("+ " + ShopActionScript.MAG_RPG_BULLET + " rocket for RPG !");
                    WeaponManager.currentWeapon.SendMessage("addNewBullet", ShopActionScript.MAG_RPG_BULLET, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    showShopBuyCoins();
                }
                break;
            case 7:
                if (StaticManager.coins >= ShopActionScript.GRENADE_PRICE)
                {
                    StaticManager.coins -= ShopActionScript.GRENADE_PRICE;
                    PlayerPrefs.SetInt("coins", StaticManager.coins);
                    PlayerPrefs.Save();

                    StaticManager.numGrenade++;
                    PlayerPrefs.SetInt("numGrenade", StaticManager.numGrenade);
                    PlayerPrefs.Save();
                    textCoins.text = "" + StaticManager.coins;

                    showToast("+1 grenade!");
                    // Grenades are bought one at a time, so the weapon is told 1.
                    WeaponManager.currentWeapon.SendMessage("addNewBullet", 1, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    showShopBuyCoins();
                }
                break;
        }


    }

    /// <summary>
    /// Callback for a successful purchase: value is added to coins, shown and saved. Here the HUD
    /// text gets a "coins : " prefix, while elsewhere it shows the plain number.
    /// </summary>
    public void actDone(int value)
    {
        StaticManager.coins += value;
        textCoins.text = "coins : " + StaticManager.coins;
        PlayerPrefs.SetInt("coins", StaticManager.coins);
        PlayerPrefs.Save();

        showToast("+" + value + " coins !");
    }

    /// <summary>
    /// Only a toast is shown; no state changes.
    /// </summary>
    public void actFalied()
    {
        showToast("IAP falied !");
    }
}
