/*
 * Drives the player's jetpack from arrow keys or on-screen buttons, burns fuel while thrusting,
 * and tracks health until it breaks. Update rebuilds the thrust vector each frame from the pressed
 * flags and calls UseJetpack when any thrust is wanted; the first call makes the stickman's bones
 * dynamic. TakeDamage lowers health and tints the sprite. On the lethal hit it fails the level
 * through Game, removes the joints linking jetpack and player, and spawns an explosion.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Jetpack : MonoBehaviour , IForceDamageable
{
    /// <summary>
    /// How much rotation
    /// </summary>
    public float rotationIncline = 15f; 

    /// <summary>
    /// Cached rigidbody for movement
    /// </summary>
    Rigidbody2D rb;

    /// <summary>
    /// Cached force multiplyer
    /// </summary>
    Vector2 force;
    public float flyForce = 10;

    /// <summary>
    /// Fuel. If 0 - jetpack stops
    /// </summary>
    public float fuel = 10;
    public float hitThreshold = 5;
    public float maxHealth = 5, health = 5;

    public ParticleSystem paritcles;

    public float maxFuel;
    float targetAngle, lerpAngle;
    SpriteRenderer spriteRenderer;

    public Transform stickmanRoot;

    public Transform explosionPrefab;
    public Joint2D playerJoint;
    public FixedJoint2D playerJoint2, playerJoint3;
    public Joint2D handleJoint;

    public Color brokeColor;

    public AudioSource airSound;
    public float forceModifier;
    bool useMassModifier;
    /// <summary>
    /// Set from UI buttons through SetRightPressed and SetLeftPressed, and by the arrow keys in
    /// Update.
    /// </summary>
    public bool rightPressed, leftPressed;
    bool blownUp, didBegan;
    public bool dead;
    void Awake()
    {
        health = maxHealth;
        spriteRenderer = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
    }
    void Start()
    {
        HUD.main.SetFuelBar(fuel / maxFuel);
    }

    public void SetRightPressed(bool press)
    {
        rightPressed = press;
    }

    public void SetLeftPressed(bool press)
    {
        leftPressed = press;
    }
    void Update()
    {
        {
            targetAngle = 0;
            force = new Vector2(0, 0);
            // GetKey sets a flag on every frame the key is held and GetKeyUp clears it, so
            // keyboard and button input share the same flags.
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                leftPressed = true;
            }
            if (Input.GetKey(KeyCode.RightArrow))
            {
                rightPressed = true;
            }
            if (Input.GetKeyUp(KeyCode.RightArrow))
            {
                rightPressed = false;
            }
            if (Input.GetKeyUp(KeyCode.LeftArrow))
            {
                leftPressed = false;
            }

            if (leftPressed)
            {
                // Left alone gives (-0.5, 1), right alone gives (0.5, 1), and both cancel sideways
                // to (0, 1).
                force.x += -0.5f;
                force.y = 1f;
            }

            if (rightPressed)
            {
                force.x += 0.5f;
                force.y = 1f;
            }
            targetAngle = leftPressed ? rightPressed ? -45 : -60 : -30;
            if (force.x != 0 || force.y != 0)
            {
                UseJetpack();
            }
            else
            {
                airSound.enabled = false;
                paritcles.enableEmission = false;
            }
        }        
    }

    public void AddFuel(float fuelAdd)
    {
        // Keeps fuel between 0 and maxFuel: with 8 of 10, adding 5 gives 10.
        fuel = Mathf.Clamp(fuel + fuelAdd, 0, maxFuel);
    }

    public void UseJetpack()
    {
        if (!didBegan)
        {
            didBegan = true;
            UnblockStickman();
        }

        if (!dead && fuel > 0)
        {
            // Fuel drains one unit per second of thrust, so 10 fuel lasts 10 seconds; once it
            // reaches 0 or less, the else branch silences the sound and particles.
            fuel -= Time.deltaTime;
            HUD.main.SetFuelBar(fuel / maxFuel);
            rb.MoveRotation(0);
            // Scaled by frame time: flyForce 10, both keys pressed and a 0.016 s frame push with
            // (0, 0.16).
            rb.AddForce(force * flyForce * Time.deltaTime );
            airSound.enabled = true;
            paritcles.enableEmission = true;
        }
        else
        {
            airSound.enabled = false;
            paritcles.enableEmission = false;
        }           
    }

    /// <summary>
    /// Allows to move stickman bones
    /// </summary>
    void UnblockStickman()
    {
        // Only direct children of stickmanRoot are switched; deeper bones keep their kinematic
        // setting.
        for (int i = 0; i < stickmanRoot.childCount; i++)
        {
            if (stickmanRoot.GetChild(i).GetComponent<Rigidbody2D>() != null)
            {
                stickmanRoot.GetChild(i).GetComponent<Rigidbody2D>().isKinematic = false; //Give movement to stickman
            }
        }
    }
    public void TakeDamage(float force , Vector3 point , Vector3 forceVector)
    {
        health = Mathf.Clamp(health - force , 0, maxHealth);


        // Once dead, the next hit finds health clamped at 0 and runs this branch. It repeats the
        // joint removal and spawns a second explosion, and then blownUp blocks any more.
        if (dead)
        {
            if(health <= 0 && !blownUp)
            {
                blownUp = true;
                Destroy(playerJoint3);
                Destroy(playerJoint2);
                Destroy(playerJoint);
                Destroy(handleJoint);
                spriteRenderer.color = brokeColor;
                var explosion = ((Transform)Instantiate(explosionPrefab, point, Quaternion.identity)).gameObject;


                Destroy(explosion, 1f);
            }
        }
        else
        {
            // While alive, the tint goes from white at full health to red at zero: 2.5 of 5 gives
            // the midpoint.
            spriteRenderer.color = Color.Lerp(Color.red, Color.white, health / maxHealth);
        }    
        

        if (!dead && health <= 0 && !blownUp)
        {
            // The lethal hit fails the level first, then marks dead so that later hits take the
            // branch above.
            OnDeath();
            dead = true;
            Destroy(playerJoint3);
            Destroy(playerJoint2);
            Destroy(playerJoint);
            Destroy(handleJoint);
            spriteRenderer.color = brokeColor;
            var explosion = ((Transform)Instantiate(explosionPrefab, point, Quaternion.identity)).gameObject;


            Destroy(explosion, 1f);
        }
    }

    public void OnDeath()
    {
        Game.main.FailLevel();
    }
}
