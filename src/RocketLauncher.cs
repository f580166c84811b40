/*
 * Fires up to maxCountSpawned projectiles from spawnpoint, one every launchRate seconds, each
 * aimed at Stickman.main.rootBone. The chain stops once the count runs out or rootBone is missing
 * at a check.
 */
using UnityEngine;
using System.Collections;

public class RocketLauncher : MonoBehaviour {

    public Transform spawnpoint;
    public Transform projectilePrefab;

    public float launchRate = 1;
    public int maxCountSpawned = 15;

    void Start()
    {
        StartCoroutine(launch());
    }

    IEnumerator launch()
    {
        if (maxCountSpawned > 0 && Stickman.main.rootBone)
        {
            yield return new WaitForSeconds(launchRate);

            Transform rocket = Instantiate(projectilePrefab, spawnpoint.position, spawnpoint.rotation) as Transform;
            rocket.GetComponent<RockProjectile>().target = Stickman.main.rootBone;

            maxCountSpawned--;
            StartCoroutine(launch());
        }
    }
}
