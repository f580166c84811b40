/*
 * Spawns up to obstacleCount copies of prefab, one every spawnRate seconds, at random points
 * inside the box set by this object's position and lossy scale. Each copy gets a random uniform
 * scale and an optional random z rotation, and is destroyed after destroyTime.
 */
using UnityEngine;
using System.Collections;

public class ObstacleSpawner : MonoBehaviour {

    public Transform prefab;
    public float spawnRate = 0.5f;
    public bool randRot = true;

    public float destroyTime = 1;

    public int obstacleCount = 500;    

    public float minScale = 1;
    public float maxScale = 1;

    void Start()
    {
        StartCoroutine(spawnPrefab());
    }

    /// <summary>
    /// Each pass waits, spawns one, then starts a new coroutine instead of looping; the count check
    /// ends the chain.
    /// </summary>
    IEnumerator spawnPrefab()
    {
        if (obstacleCount <= 0)
            yield break;

        yield return new WaitForSeconds(spawnRate);
        obstacleCount--;

        Vector3 scale = transform.lossyScale;
        // Scale is the box's full size, so offsets run over ± half of it, e.g. an x scale of 4
        // gives -2 to 2.
        Vector3 worldRandPos = transform.position + Vector3.right * UnityEngine.Random.Range(-scale.x/2f, scale.x / 2f) 
                                + Vector3.up * UnityEngine.Random.Range(-scale.y / 2f, scale.y / 2f);

        Transform obstacle = Instantiate(prefab, worldRandPos, randRot?Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360)):Quaternion.identity) as Transform;

        float scaleMod = UnityEngine.Random.Range(minScale, maxScale);
        obstacle.localScale = new Vector2(scaleMod, scaleMod);

        Destroy(obstacle.gameObject, destroyTime);

        StartCoroutine(spawnPrefab());
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawCube(transform.position, transform.lossyScale);
    }
}
