/*
 * Completes the level through GameManager once a Player-tagged collider has stayed in this trigger
 * for timeToGO seconds; leaving the trigger stops the pending wait.
 */
using UnityEngine;
using System.Collections;

public class Finish : MonoBehaviour
{
    public float timeToGO = 2;

    Coroutine waiting;

    IEnumerator waitForPlayer()
    {
        yield return new WaitForSeconds(timeToGO);
        GameManager.gameManager.LevelCompleted();
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            waiting = StartCoroutine(waitForPlayer());
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            if (waiting != null)
                StopCoroutine(waiting);
        }
    }
}
