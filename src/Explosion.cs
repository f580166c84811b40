/*
 * Acts as a one-shot blast. Start damages every IForceDamageable found in a circle with the
 * CircleCollider2D radius, spawns the visual effect, and schedules this object's destruction.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    [Header("Effect")]
    public Transform _explosion;

    /// <summary>
    /// Target position for moving
    /// </summary>
    Vector3 targetPos;

    /// <summary>
    /// Cached rigidbody
    /// </summary>
    Rigidbody2D rb;

    CircleCollider2D explosionCollider;
    bool isDead;

    public float damage = 10;
    public float moveSpeed = 5f;
    public float rotateSpeed = 0.5f;
    public float targetUpdateRate = 0.5f;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        explosionCollider = GetComponent<CircleCollider2D>();
    }

    void Start()
    {
        Die();
    }

    void Die()
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, explosionCollider.radius);
        if(colliders != null)
        {
            foreach(Collider2D col in colliders)
            {
                if (col.GetComponent<IForceDamageable>() != null)
                {
                    // Damage falls off with distance: damage 10 gives 5 at 2 units and 20 at 0.5
                    // units, and at distance 0 the float division yields infinity. Every target
                    // gets the same push direction, transform.right.
                    col.GetComponent<IForceDamageable>().TakeDamage(damage / Vector3.Distance(transform.position, col.transform.position), col.transform.position, transform.right);
                }
        }
        }
        isDead = true;
        // The effect is placed 5 units toward negative z from the blast and outlives this object,
        // 0.5 s against 0.125 s.
        var explosion = ((Transform)Instantiate(_explosion, transform.position - (Vector3.forward * 5), Quaternion.identity)).gameObject;
        explosionCollider.enabled = true;
        Destroy(explosion, 0.5f);
        Destroy(gameObject , 0.125f);
    }
}
