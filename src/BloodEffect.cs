/*
 * Replays a one-shot blood effect: each enable rewinds every child ParticleSystem to time zero and
 * plays it again, then a coroutine deactivates the object after 1.2 seconds so it can be enabled
 * again later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BloodEffect : MonoBehaviour {

	void Start () {
        StartCoroutine(deActiveLifeTime());
	}

    protected IEnumerator deActiveLifeTime()
    {
        yield return new WaitForSeconds(1.2f);

        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        ParticleSystem[] systems = transform.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem system in systems)
        {
            system.time = 0f;
            system.Simulate(0f, true, true);
            system.Stop();
            system.Play();
        }        

        StartCoroutine(deActiveLifeTime());
    }
}
