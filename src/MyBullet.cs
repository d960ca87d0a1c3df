/*
 * Runs a projectile that turns itself off after LifeTime seconds or on its first collision, so
 * pooled copies can be fired again. A rocket spawns a pooled "Explosion" and sends "damage" to
 * every non-Terrain collider within radius. A normal bullet sends "damage" to the object it hits
 * and shows "Blood", or shows "Smoke" if it hits Terrain. Every effect comes from
 * ObjectPooler.SharedInstance, so a pooler must exist in the scene.
 */
using UnityEngine;

public class MyBullet : MonoBehaviour
{
	public enum BulletType
	{
		Normal,
		Rocket
	}

	public int damage;

	public BulletType type;

	private Transform mTransform;

	public float LifeTime = 3f;

	public float radius = 1f;

	private TrailRenderer trailRender;

	/// <summary>
	/// Awake runs before OnEnable, so trailRender is already set when OnEnable first uses it.
	/// </summary>
	private void Awake()
	{
		trailRender = GetComponentInChildren<TrailRenderer>();
		mTransform = base.transform;
	}

	private void Start()
	{
		StartCoroutine(deActiveLifeTime());
	}

	private void OnEnable()
	{
		// Clearing drops trail points left from the previous use, so a re-enabled bullet does not
		// draw them.
		trailRender.Clear();
		StartCoroutine(deActiveLifeTime());
	}

	protected System.Collections.IEnumerator deActiveLifeTime()
	{
		yield return new WaitForSeconds(LifeTime);
		// Deactivating hands the bullet back to the pool; if a collision deactivates it first,
		// Unity stops this coroutine with the object.
		base.gameObject.SetActive(value: false);
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (type == BulletType.Rocket)
		{
			GameObject pooledObject = ObjectPooler.SharedInstance.GetPooledObject("Explosion");
			if (pooledObject != null)
			{
				pooledObject.transform.position = mTransform.position;
				pooledObject.transform.rotation = Quaternion.identity;
				pooledObject.SetActive(value: true);
			}
			// A GameObject with several colliders inside the sphere gets the damage message once
			// per collider; with DontRequireReceiver, objects without a damage method are skipped
			// without error.
			Collider[] colliders = Physics.OverlapSphere(mTransform.position, radius);
			foreach (Collider collider in colliders)
			{
				if (collider.tag != "Terrain")
				{
					collider.gameObject.SendMessage("damage", damage, SendMessageOptions.DontRequireReceiver);
				}
			}
			base.gameObject.SetActive(value: false);
		}
		else if (collision.gameObject.tag != "Terrain")
		{
			GameObject pooledObject2 = ObjectPooler.SharedInstance.GetPooledObject("Blood");
			if (pooledObject2 != null)
			{
				pooledObject2.SetActive(value: true);
				pooledObject2.transform.position = mTransform.position;
				pooledObject2.transform.rotation = Quaternion.identity;
			}
			collision.gameObject.SendMessage("damage", damage, SendMessageOptions.DontRequireReceiver);
			base.gameObject.SetActive(value: false);
		}
		else
		{
			GameObject pooledObject3 = ObjectPooler.SharedInstance.GetPooledObject("Smoke");
			if (pooledObject3 != null)
			{
				pooledObject3.SetActive(value: true);
				pooledObject3.transform.position = mTransform.position;
				pooledObject3.transform.rotation = Quaternion.identity;
			}
			base.gameObject.SetActive(value: false);
		}
	}
}
