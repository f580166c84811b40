/*
 * Turret whose Shoot, run by the base class timer, casts a 2D ray along the beam's right axis,
 * stretches the beam to whatever it hits and damages any force-damageable collider it hits.
 */
using UnityEngine;

public class Lazer : Turret {

    public Transform lazerEffect;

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
        RaycastHit2D hit = Physics2D.Raycast(lazerEffect.position, lazerEffect.right, shootDistance);

        if (hit)
        {
            // Hit distance plus penetration, e.g. 3 + 0.05 = 3.05, pushes the beam slightly into
            // the target.
            lazerEffect.localScale = new Vector3(hit.distance + penetration, lazerEffect.localScale.y, lazerEffect.localScale.z);

            if (hit.collider.GetComponent<IForceDamageable>() != null)
            {
                hit.collider.GetComponent<IForceDamageable>().TakeDamage(damage, hit.point, lazerEffect.right);
            }
        }
        else
        {
            lazerEffect.localScale = new Vector3(shootDistance, lazerEffect.localScale.y, lazerEffect.localScale.z);
        }

    }
}
