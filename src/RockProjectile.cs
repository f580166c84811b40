/*
 * Homing projectile. A coroutine copies the target's position every targetUpdateRate seconds, and
 * each frame the body turns toward that point and moves along its right axis. On the first
 * collision it damages every force-damageable collider within the circle collider's offset and
 * radius. The damage is divided by the distance from the projectile to the contact. It then spawns
 * an explosion and destroys itself.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody2D))]
public class RockProjectile : MonoBehaviour {

    public Transform target;
    public float damage = 10;

    public float moveSpeed = 5;
    public float rotateSpeed = 0.5f;
    public float targetUpdateRate = 0.5f;

    [Header("Effect")]
    public Transform _explosion;

    Vector3 targetPos;

    Rigidbody2D rb;
    CircleCollider2D explosionCollider;

    bool isDead = false;

	void Start()
    {
        explosionCollider = GetComponent<CircleCollider2D>();
        rb = GetComponent<Rigidbody2D>();
        StartCoroutine(updateTarget());
    }

    IEnumerator updateTarget()
    {
        if (target)
        {
            targetPos = target.position;
        }
        yield return new WaitForSeconds(targetUpdateRate);

        StartCoroutine(updateTarget());
    }

	void Update ()
    {
        // Slerps a fraction of the way toward facing targetPos each frame, so rotateSpeed sets how
        // fast it turns, not a fixed angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, transform.rotation * Quaternion.FromToRotation(transform.right, targetPos - transform.position), Time.deltaTime * rotateSpeed);
        rb.MovePosition(transform.position + transform.right * Time.deltaTime * moveSpeed);
    }

    void Die()
    {
        isDead = true;

        this.StopCoroutine("updateTarget");

        GameObject exp = (Instantiate(_explosion, transform.position - Vector3.forward * 5, Quaternion.identity) as Transform).gameObject;
        explosionCollider.enabled = true;

        Destroy(exp, 0.5f);
        Destroy(gameObject, 0.125f);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // isDead blocks repeat hits in the 0.125 s before the object is destroyed.
        if (isDead) return;

        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position + new Vector3(explosionCollider.offset.x, explosionCollider.offset.y, 0), explosionCollider.radius);

        foreach (Collider2D coll in colliders)
        {
            if (coll.GetComponent<IForceDamageable>() != null)
            {
                // Every collider gets the same amount: damage over the projectile-to-contact
                // distance, e.g. 10 at 0.5 units gives 20.
                coll.GetComponent<IForceDamageable>().TakeDamage(damage / Vector3.Distance(transform.position, collision.contacts[0].point), collision.contacts[0].point, transform.right);
            }
        }

        Die();
    }
}
