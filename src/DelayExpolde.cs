/*
 * Once started, waits time seconds, then removes its own object and spawns the explosion prefab
 * where that object stood, with its rotation.
 */
using System.Collections;
using UnityEngine;


public class DelayExpolde : MonoBehaviour {
	public GameObject explosion;
	public float time;

	// Use this for initialization
	void Start () {
		StartCoroutine(waitExpolde(time));
	}
	
	IEnumerator waitExpolde(float t){
		yield return new WaitForSeconds (t);
		Destroy (this.gameObject);
		Instantiate (explosion, transform.position, transform.rotation);
	}

}
