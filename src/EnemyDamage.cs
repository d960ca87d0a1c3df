using UnityEngine;

/// <summary>
/// An enemy's hit points, and its attack on the player while within reach. Damage arrives by
/// message: ApplyDamage from the guns and the knife, damage from MyBullet.
/// </summary>
public class EnemyDamage : MonoBehaviour
{
	public int health = 100;
	public int attackDamage = 50;
	public float attackRange = 2f;
	public float attackInterval = 1f;
	bool attacking = true;
	float nextAttack;
	Transform player;

	void Start()
	{
		player = GameObject.FindWithTag("Player").transform;
	}

	void Update()
	{
		if (attacking && Time.time >= nextAttack && Vector3.Distance(transform.position, player.position) <= attackRange)
		{
			nextAttack = Time.time + attackInterval;
			player.SendMessage("ApplyDamage", attackDamage);
		}
	}

	/// <summary>
	/// Several hits can land in one frame, before Destroy takes effect; the enemy dies once.
	/// </summary>
	void ApplyDamage(int dam)
	{
		if (health <= 0) return;
		health -= dam;
		if (health > 0) return;
		Destroy(gameObject);
		StaticManager.numEnemy--;
		CNController.textEnemy.text = "Enemy : " + StaticManager.numEnemy;
	}

	void damage(int dam)
	{
		ApplyDamage(dam);
	}

	void stopAttack()
	{
		attacking = false;
	}
}
