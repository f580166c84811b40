/*
 * Turns physical impacts on one body part into damage and a visual hit reaction. Collisions over a
 * threshold and broken joints both compute a force and pass it to TakeDamage. TakeDamage forwards
 * the force, scaled, to the Stickman on the root transform, tints the sprite, and spawns a
 * short-lived particle at the hit point. The becomeNormal coroutine then fades the sprite back to
 * normalColor.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class StickmanPart : MonoBehaviour, IForceDamageable
{
    public float hitThreshold = 5;
    public float turnColorTime = 1;
    public bool useMassModifier = true;
    public float forceModifier = 1;
    public float damageModifier = 1;
    public bool lerpDamageColor;
    public float maxLerpForce;

    public Color normalColor = Color.white;
    public Color hitedColor = Color.red;

    public Transform hitParticle;

    private Stickman stickman;

    private Rigidbody2D rb;

    private SpriteRenderer spriteRend;

    private bool isLerpingColor;
    private float t;

	void Awake () 
    {
        rb = GetComponent<Rigidbody2D>();
        spriteRend = GetComponent<SpriteRenderer>();
        stickman = transform.root.GetComponent<Stickman>();
	}
	
    public void TakeDamage(float force, Vector3 point, Vector3 forceVector)
    {
        // Damage is forwarded only if the root object has a Stickman, but the tint and particles
        // still happen without one.
        if (stickman) stickman.PartTookDamage(force * damageModifier);

        spriteRend.color = hitedColor;

        if (hitParticle != null)
        {
            var particle = (Instantiate(hitParticle, point, Quaternion.LookRotation(-forceVector.normalized)) as Transform).gameObject;

            // Particle speed grows with the squared vector length and is capped at 15. For
            // example, startSpeed 5 with a vector of length 4 gives 5*16*0.1 = 8.
            particle.GetComponent<ParticleSystem>().startSpeed = Mathf.Clamp((particle.GetComponent<ParticleSystem>().startSpeed * forceVector.sqrMagnitude * .1f), 0, 15);
            particle.GetComponent<ParticleSystem>().maxParticles = (int)(force * 2);

            Destroy(particle, particle.GetComponent<ParticleSystem>().startLifetime + 0.2f);
        }

        if (isLerpingColor) StopCoroutine("becomeNormal");
        // With lerpDamageColor, force 5 and maxLerpForce 10 make the fade start halfway between
        // normalColor and hitedColor.
        StartCoroutine(becomeNormal(lerpDamageColor ? Color.Lerp(normalColor, hitedColor, Mathf.Clamp(force, 0, maxLerpForce) / maxLerpForce) : hitedColor));
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (useMassModifier)
        {
            // The threshold check multiplies by mass, so a part of mass 2 hit at 3 units/s scores
            // 6 and is damaged only if hitThreshold is 6 or less.
            if (col.relativeVelocity.magnitude * rb.mass >= hitThreshold)
            {
                TakeDamage(col.relativeVelocity.magnitude * rb.mass * forceModifier, col.contacts[0].point, col.relativeVelocity);
            }
        }
        else
        {
            
            if (col.relativeVelocity.magnitude * forceModifier >= hitThreshold)
            {
                TakeDamage(col.relativeVelocity.magnitude * forceModifier, col.contacts[0].point, col.relativeVelocity);
            }
        }
    }

    IEnumerator becomeNormal(Color color)
    {
        t = 0;
        isLerpingColor = true;

        while (t < 1)
        {
            // Dividing by turnColorTime makes the fade back to normalColor last that many seconds.
            t += Time.deltaTime / turnColorTime;

            spriteRend.color = Color.Lerp(color, normalColor, t);

            yield return null;
        }

        spriteRend.color = normalColor;
        isLerpingColor = false;
    }

    void OnJointBreak2D(Joint2D brokenJoint)
    {
        // The reaction force of the broken joint becomes damage, applied at the part's own
        // position.
        TakeDamage(brokenJoint.reactionForce.magnitude * forceModifier, transform.position, rb.velocity);
    }
}
