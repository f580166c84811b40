/*
 * Varies an AreaEffector2D's force: Boom and Levetate each raise it for a set time (0.2 s and 3
 * s), then a coroutine restores startForce. Either call stops a restore that is still running, so
 * the latest call's timer is the one that resets the force.
 */
using UnityEngine;
using System.Collections;
using System;

public class MenuDetonator : MonoBehaviour {

    public float startForce = 12;
    public float boomForce = 100;
    public float levetateForce = 20;

    private AreaEffector2D push;

    private bool running;

    /// <summary>
    /// Holds the latest restore coroutine so that a new call can cancel it.
    /// </summary>
    private Coroutine routine;

    void Awake()
    {
        push = GetComponent<AreaEffector2D>();
        push.forceMagnitude = startForce;
    }

    public void Boom()
    {
        if (running && routine != null)
        {
            this.StopCoroutine(routine);
        }

        push.forceMagnitude = boomForce;
        routine = this.StartCoroutine(run(0.2f, () => push.forceMagnitude = startForce));
    }
    public void Levetate()
    {
        if (running && routine != null)
        {
            this.StopCoroutine(routine);
        }

        push.forceMagnitude = levetateForce;
        routine = this.StartCoroutine(run(3, () => push.forceMagnitude = startForce));
    }

    IEnumerator run(float time, Action method)
    {
        running = true;
        yield return new WaitForSeconds(time);

        if (method != null)
        {
            method();
        }

        running = false;
    }
}
