/*
 * Fires rigidbody projectiles from the child named "muzzle_flash", limited by reloadTime. Each
 * shot takes the launcher's rotation, moves along its local forward axis at initialSpeed, and
 * ignores the collider of "Player" under the root.
 */
using UnityEngine;

public class RocketLauncherCS : MonoBehaviour
{
    public Rigidbody projectile;
    private Transform posShoot;
    public float initialSpeed = 20.0f;
    public float reloadTime = 0.5f;

    /// <summary>
    /// Starting at -10 lets the first shot fire immediately.
    /// </summary>
    private float lastShot = -10.0f;

	// Use this for initialization
	void Start ()
	{
	    posShoot = transform.Find("muzzle_flash").transform;

	}

    public  void Fire()
    {
        // For example, with a reloadTime of 0.5, a shot at 3.0 blocks firing until after 3.5.
        if (Time.time > reloadTime + lastShot)
        {
            Rigidbody instantiatedProjectile = Instantiate

                (projectile, posShoot.position, transform.rotation);

            instantiatedProjectile.velocity =

                transform.TransformDirection(new Vector3(0, 0, initialSpeed));


            Physics.IgnoreCollision(instantiatedProjectile.GetComponent<Collider>(),

            transform.root.Find("Player").GetComponent<Collider>());

            lastShot = Time.time;
        }
    }
}
