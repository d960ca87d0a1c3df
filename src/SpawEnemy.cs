/*
 * Spawns enemies of seven kinds at random child points of a waypoint root, each kind on its own
 * timer and quota. Start finds the root if none is set, draws the first random delays and reads
 * the per-kind quotas from StaticManager.getEnemyBeastInLevel. Each frame, Update advances the
 * timer of every kind whose quota is still above zero. Once a timer passes its delay and there is
 * room under the live-enemy cap, one enemy is spawned, the timer resets, a new delay is drawn and
 * the quota drops by one. structNumberEnemy carries the seven quotas in the same order as the
 * prefab slots.
 */
using UnityEngine;

public class SpawEnemy : MonoBehaviour {

	/// <summary>
	/// Seconds elapsed since the last spawn of each kind; slot N pairs with nextTimeRandomN,
	/// objectGenN and numEnemyN.
	/// </summary>
	float time1 = 0f;
	float time2 = 0f;
	float time3 = 0f;
	float time4 = 0f;
	float time5 = 0f;
	float time6 = 0f;
	float time7 = 0f;

	/// <summary>
	/// Delay each timer must exceed before its kind may spawn; these starting values are replaced
	/// in Start.
	/// </summary>
	float nextTimeRandom1 = 1f;
	float nextTimeRandom2 = 1f;
	float nextTimeRandom3 = 1f;
	float nextTimeRandom4 = 1f;
	float nextTimeRandom5 = 1f;
	float nextTimeRandom6 = 1f;
	float nextTimeRandom7 = 1f;
	public	Transform		randomPos;
	public	GameObject		objectGen1;
	public	GameObject		objectGen2;
	public	GameObject		objectGen3;
	public	GameObject		objectGen4;
	public	GameObject		objectGen5;
	public	GameObject		objectGen6;
	public	GameObject		objectGen7;
	/// <summary>
	/// Spawns still owed per kind; once a count reaches zero, that kind's timer stops advancing.
	/// </summary>
	int numEnemy1;
	int numEnemy2;
	int numEnemy3;
	int numEnemy4;
	int numEnemy5;
	int numEnemy6;
	int numEnemy7;
	// Use this for initialization
	void Start () {
		// Only a root found by tag here has the MeshFilter and MeshRenderer removed from its
		// rendered children, so the markers are hidden but their positions still work as spawn
		// points; a root assigned in the inspector keeps its meshes.
		if (randomPos == null) {
			randomPos = GameObject.FindGameObjectWithTag("WPPathfinder").transform;
			for (int i = 0; i < randomPos.childCount; i++) {
				Transform t = randomPos.GetChild (i);
				if (t.GetComponent<MeshRenderer> ()) {
					Destroy (t.GetComponent<MeshFilter> ());
					Destroy (t.GetComponent<MeshRenderer> ());
				}
			}
		}
		nextTimeRandom1 = Random.Range (1f, 4f);
		nextTimeRandom2 = Random.Range (1f, 4f);
		// Later kinds wait longer for their first spawn: kind 3 waits 2.4 to 10 seconds, and kinds
		// 6 and 7 wait 6 to 18 seconds.
		nextTimeRandom3 = Random.Range (1.2f, 5f)*2f;
		nextTimeRandom4 = Random.Range (1.5f, 5f)*2f;
		nextTimeRandom5 = Random.Range (1.5f, 5f)*2f;
		nextTimeRandom6 = Random.Range (2f, 6f)*3f;
		nextTimeRandom7 = Random.Range (2f, 6f)*3f;
		numEnemy1 = StaticManager.getEnemyBeastInLevel ().numBeast;
		numEnemy2 = StaticManager.getEnemyBeastInLevel ().numNormalZombie;
		numEnemy3 = StaticManager.getEnemyBeastInLevel ().numFastZombie;
		numEnemy4 = StaticManager.getEnemyBeastInLevel ().numAxeZombie;
		numEnemy5 = StaticManager.getEnemyBeastInLevel ().numEnemyRobot;
		numEnemy6 = StaticManager.getEnemyBeastInLevel ().numEnemyM1;
		numEnemy7 = StaticManager.getEnemyBeastInLevel ().numEnemyM2;
		time1 = 0f;
		time2 = 0f;
		time3 = 0f;
		time4 = 0f;
		time5 = 0f;
		time6 = 0f;
		time7 = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		if (numEnemy1 > 0) {
			time1 += Time.deltaTime;
			if (time1 > nextTimeRandom1) {
				GameObject[] enemy = GameObject.FindGameObjectsWithTag ("Enemy");
				// The live-enemy cap uses integer division, so it rises by one every five levels:
				// levels 0 to 4 give 5 and level 12 gives 7. While the cap is full, the timer
				// keeps growing past its delay, so the enemy spawns on the first frame a slot
				// frees up.
				if (enemy.Length < (5 + StaticManager.level/5)) {
					time1 = 0f;
					// Delays after the first spawn are longer, here 4 to 20 seconds.
					nextTimeRandom1 = Random.Range (1f, 5f)*4f;

					// The integer Random.Range excludes its maximum, so any child index from 0 to
					// childCount - 1 can be picked.
					Instantiate (objectGen1, randomPos.GetChild (Random.Range (0, randomPos.childCount)).position, Quaternion.identity);
					numEnemy1--;
				}
			}
		}
		if (numEnemy2 > 0) {
			time2 += Time.deltaTime;
			if (time2 > nextTimeRandom2) {
				GameObject[] enemy = GameObject.FindGameObjectsWithTag ("Enemy");
				if (enemy.Length < (5 + StaticManager.level/5)) {
					time2 = 0f;
					nextTimeRandom2 = Random.Range (1f, 5f)*4f;

					Instantiate (objectGen2, randomPos.GetChild (Random.Range (0, randomPos.childCount)).position, Quaternion.identity);
					numEnemy2--;
				}
			}
		}
		if (numEnemy3 > 0) {
			time3 += Time.deltaTime;
			if (time3 > nextTimeRandom3) {
				GameObject[] enemy = GameObject.FindGameObjectsWithTag ("Enemy");
				if (enemy.Length < (5 + StaticManager.level/5)) {
					time3 = 0f;
					// Between 9 and 36 seconds.
					nextTimeRandom3 = Random.Range (2f, 8f)*4.5f;

					Instantiate (objectGen3, randomPos.GetChild (Random.Range (0, randomPos.childCount)).position, Quaternion.identity);
					numEnemy3--;
				}
			}
		}
		if (numEnemy4 > 0) {
			time4 += Time.deltaTime;
			if (time4 > nextTimeRandom4) {
				GameObject[] enemy = GameObject.FindGameObjectsWithTag ("Enemy");
				if (enemy.Length < (5 + StaticManager.level/5)) {
					time4 = 0f;
					nextTimeRandom4 = Random.Range (2f, 8f)*4.5f;

					Instantiate (objectGen4, randomPos.GetChild (Random.Range (0, randomPos.childCount)).position, Quaternion.identity);
					numEnemy4--;
				}
			}
		}
		if (numEnemy5 > 0) {
			time5 += Time.deltaTime;
			if (time5 > nextTimeRandom5) {
				GameObject[] enemy = GameObject.FindGameObjectsWithTag ("Enemy");
				if (enemy.Length < (5 + StaticManager.level/5)) {
					time5 = 0f;
					// Between 10 and 40 seconds.
					nextTimeRandom5 = Random.Range (2f, 8f)*5f;

					Instantiate (objectGen5, randomPos.GetChild (Random.Range (0, randomPos.childCount)).position, Quaternion.identity);
					numEnemy5--;
				}
			}
		}
		if (numEnemy6 > 0) {
			time6 += Time.deltaTime;
			if (time6 > nextTimeRandom6) {
				GameObject[] enemy = GameObject.FindGameObjectsWithTag ("Enemy");
				if (enemy.Length < (5 + StaticManager.level/5)) {
					time6 = 0f;
					// Between 12 and 60 seconds; kind 7 below uses the same range.
					nextTimeRandom6 = Random.Range (2f, 10f)*6f;

					Instantiate (objectGen6, randomPos.GetChild (Random.Range (0, randomPos.childCount)).position, Quaternion.identity);
					numEnemy6--;
				}
			}
		}
		if (numEnemy7 > 0) {
			time7 += Time.deltaTime;
			if (time7 > nextTimeRandom7) {
				GameObject[] enemy = GameObject.FindGameObjectsWithTag ("Enemy");
				if (enemy.Length < (5 + StaticManager.level/5)) {
					time7 = 0f;
					nextTimeRandom7 = Random.Range (2f, 10f)*6f;

					Instantiate (objectGen7, randomPos.GetChild (Random.Range (0, randomPos.childCount)).position, Quaternion.identity);
					numEnemy7--;
				}
			}
		}
	}
}

/// <summary>
/// Per-level quota for each enemy type. The constructor arguments, in order, match objectGen1 to
/// objectGen7 in SpawEnemy.
/// </summary>
public class structNumberEnemy
{
	public int numBeast;
	public int numNormalZombie;
	public int numFastZombie;
	public int numAxeZombie;
	public int numEnemyRobot;
	public int numEnemyM1;
	public int numEnemyM2;
	public structNumberEnemy (int numBeast, int numNormalZombie, int numFastZombie, int numAxeZombie, int numEnemyRobot, int numEnemyM1, int numEnemyM2)
	{ 
		this.numBeast = numBeast;
		this.numNormalZombie = numNormalZombie;
		this.numFastZombie = numFastZombie;
		this.numAxeZombie = numAxeZombie;
		this.numEnemyRobot = numEnemyRobot;
		this.numEnemyM1 = numEnemyM1;
		this.numEnemyM2 = numEnemyM2;
	}
}
