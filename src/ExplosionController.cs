/*
 * Spawns one soundPrefab instance at this object's position when it starts, with no rotation.
 */
using UnityEngine;

public class ExplosionController : MonoBehaviour {

	public Transform soundPrefab;

	// Use this for initialization
	void Start () {
		Instantiate(soundPrefab, transform.position, Quaternion.identity);
	}
	
}
