/*
 * Turret that raycasts from shootPos on each base-class shot, damages any force-damageable
 * collider it hits and spawns a line-renderer effect whose end a coroutine animates toward the hit
 * point; a miss spawns nothing.
 */
using UnityEngine;
using System.Collections;

public class LazerGun : Turret {

    public Transform lazerEffectPrefab;
    public Transform shootPos;

    public override void Awake()
    {
        base.Awake();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void Shoot()
    {
        base.Shoot();
        RaycastHit2D hit = Physics2D.Raycast(shootPos.position, shootPos.right, shootDistance);

        if (hit)
        {
            Transform lazerObj = Instantiate(lazerEffectPrefab, shootPos.position, shootPos.rotation) as Transform;
            StartCoroutine(movePos(lazerObj, lazerObj.position, hit.point));

            if (hit.collider.GetComponent<IForceDamageable>() != null)
            {
                hit.collider.GetComponent<IForceDamageable>().TakeDamage(damage, hit.point, shootPos.right);
            }
        }
    }

    IEnumerator movePos(Transform _object, Vector3 startPos, Vector3 endPos)
    {
        LineRenderer lr = _object.GetComponent<LineRenderer>();
        lr.SetPosition(0, endPos);

        float t = 0;
        // The rate is divided by the distance so the line travels at shootSpeed units per second,
        // e.g. shootSpeed 20 over 5 units gives a rate of 4, so about a quarter second.
        float speed = shootSpeed / Vector3.Distance(startPos, endPos);
        while (t <= 1)
        {
            t += Time.deltaTime * speed;
            lr.SetPosition(1, Vector3.Lerp(startPos, endPos, t));

            yield return new WaitForEndOfFrame();
        }

        _object.position = endPos;
    }
}
