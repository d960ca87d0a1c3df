/*
 * Spins its object about its own up axis at 20 degrees per second.
 */
using UnityEngine;

public class rotate : MonoBehaviour
{
	void Update()
	{
		transform.Rotate(Vector3.up * Time.deltaTime * 20);
	}
}
