/*
 * Plays the idle clip on this object's Animation: Awake fades to it, and Start, which runs later,
 * makes it loop.
 */
using UnityEngine;

public class rotatemodel : MonoBehaviour {
	void Start () {
		GetComponent<Animation>()["idle"].wrapMode = WrapMode.Loop;
	}

	void Awake() {
		GetComponent<Animation> ().CrossFade ("idle");
	}
}
