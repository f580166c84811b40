using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Класс, описывающий поведение бегущего человечка
/// </summary>
public class Stickman : MonoBehaviour
{
    /// <summary>
    /// Last Stickman to run Awake; other scripts reach the player through this static field.
    /// </summary>
    public static Stickman main;
    public static event Action OnPlayerDeath;

    public enum StickmanState
    {
        waitKick, normal, dead, blocked
    }

    /// <summary>
    /// Сила, с которой герой побежит
    /// </summary>
    public float moveForce = 50f;
    /// <summary>
    /// Максимальная сила, с которой герой сможет лететь
    /// </summary>
    public float kickForce = 5000f;
    /// <summary>
    /// Максимальная накапливаемая энергия
    /// </summary>
    public float maxEnergy = 3f;
    public float minYPosition = -10f;
    public float maxHealth;
    public float health;
    /// <summary>
    /// Модификатор урона (уровень, с которого персонажу будет наносится урон)
    /// </summary>
    public float damageModifier = 1f;

    public float currentEnergy;
    public float energyRestoreSpeed;
    public bool restoreEnergy;

    private float energyPercent;

    public Stickman.StickmanState state = Stickman.StickmanState.normal;
    /// <summary>
    /// Бессмертие
    /// </summary>
    public bool immortal = true;

    /// <summary>
    /// Возможность захватывать объекты
    /// </summary>
    public bool canGrab;

    private bool grabbed;
    /// <summary>
    /// Маска слоя, к которому можно прикреплять объекты
    /// </summary>
    public LayerMask grabMask;
    /// <summary>
    /// Сила, с которой будут уничтожаться джоинты
    /// </summary>
    public float grabForce = 30f;
    /// <summary>
    /// Радиус зоны захвата
    /// </summary>
    public float grabRadius =.5f;
    /// <summary>
    /// Места, в которых можно захватыть объект (пальцы или ладошки)
    /// </summary>
    public Transform[] grabStickmanParts;
    public Transform _grabConnection;
    /// <summary>
    /// Объекты, к которым стикмен прикреплён
    /// </summary>
    public Joint2D[] grabConnections;

    public int score;

    public Jetpack jetpack;

    public Transform rootBone;

    private Rigidbody2D rootBoneRB;

    private Camera gameCamera;

    void Awake()
    {
        main = this;
        // One joint slot per grab part, so grabConnections[i] always belongs to
        // grabStickmanParts[i]; the parts array must be set before Awake.
        grabConnections = new Joint2D[grabStickmanParts.Length];

        currentEnergy = maxEnergy;

        gameCamera = Camera.main;
        health = maxHealth;

        rootBoneRB = rootBone.GetComponent<Rigidbody2D>();
    }

    void Start ()
    {
        // Polls once a second after a 3 second delay instead of every frame; falling below
        // minYPosition zeroes health and sets the state to dead, so the event fires once.
        InvokeRepeating("CheckHeight", 3, 1);
    }

    void CheckHeight()
    {
        if (state != StickmanState.dead && rootBone.position.y < minYPosition)
        {
            health = 0;
            state = StickmanState.dead;

            if (OnPlayerDeath != null) OnPlayerDeath();
        }
    }

    void Update ()
    {
        if (state == StickmanState.dead) return;
        ControlWithInput();

        if (canGrab)
        {
            // Holding the key or the UI button keeps trying to grab; any frame with neither
            // releases every joint.
            if (Input.GetKey(KeyCode.G) || UIManager.isHoldingGrab)
            {
                Grab(true);
            }
            else if (Input.GetKeyUp(KeyCode.G) || !UIManager.isHoldingGrab)
            {
                Grab(false);
            }
        }

        if (restoreEnergy)
        {
            if (currentEnergy < maxEnergy)
            {
                // Energy can overshoot maxEnergy by one frame's worth, since the check happens
                // before adding.
                currentEnergy += Time.deltaTime * energyRestoreSpeed;
                UIManager.ui.SetEnergy(currentEnergy / maxEnergy);
            }
        }
    }
    /// <summary>
    /// Отнимает здоровье и идентифицирует смерть
    /// </summary>
    public void PartTookDamage(float damage)
    {
        // Score grows with every hit, even when immortal or already dead, e.g. damage 2.5 adds 25.
        score += Mathf.RoundToInt(damage * 10);

        // While immortal is true (the default) health never drops, so death here cannot happen.
        if (state == StickmanState.dead || immortal) return;

        // Damage is scaled again by this modifier after StickmanPart applied its own; health stays
        // within 0..maxHealth.
        health = Mathf.Clamp(health - damage * damageModifier, 0, maxHealth);

        if (health == 0)
        {
            // Guard so the jetpack death handler runs only once.
            if (!jetpack.dead)
            {
                jetpack.dead = true;
                jetpack.OnDeath();
            }

            state = Stickman.StickmanState.dead;

            if (OnPlayerDeath != null) OnPlayerDeath();
        }
    }

    /// <summary>
    /// Управлние Stickman'ом (включая Kick и Move)
    /// </summary>
    void ControlWithInput()
    {
        if (state == StickmanState.blocked) return;

        /// Управление для Touch-устройств

        if (Input.touchCount > 0)
        {
            /// Если используется джетпак, то можно бегать
            if (state == StickmanState.normal)
            {
                // Only the first touch steers; movement stops while the pointer is over UI.
                if (Input.touches[0].phase == TouchPhase.Stationary || Input.touches[0].phase == TouchPhase.Moved)
                {
                    if (!EventSystem.current.IsPointerOverGameObject()) Move();
                }
            }

            /// Если надо подтолкнуть, то наращивается КПД удара (значение на индикаторе силы толчка)
            else if (state == StickmanState.waitKick)
            {
                // Charging needs full energy for a held finger, but a moving finger charges at any
                // energy level.
                if ((currentEnergy >= maxEnergy && Input.touches[0].phase == TouchPhase.Stationary) ||
                    (Input.touches[0].phase == TouchPhase.Moved))
                {
                    if (!UIManager.ui.isHoveredOnGrab)
                    {
                        Debug.Log("1");
                        // The bar oscillates instead of saturating: with 3 units per second, |sin|
                        // peaks about every 1.05 s, so release timing decides the kick strength.
                        energyPercent += Time.deltaTime * 3;
                        UIManager.ui.SetForceBarValue(Mathf.Abs(Mathf.Sin(energyPercent)));
                    }
                }
            }

            /// Если перестали дотрагиваться, то запускается удар
            if (state == StickmanState.waitKick && Input.touches[0].phase == TouchPhase.Ended &&
                currentEnergy >= maxEnergy && !UIManager.ui.isHoveredOnGrab)
            {
                // Kick strength is the same |sin| shown on the bar, from 0 to 1, so it never
                // exceeds kickForce; energy and charge reset after the kick.
                Kick(Mathf.Abs(Mathf.Sin(energyPercent)));
                currentEnergy = 0;
                energyPercent = 0;
                UIManager.ui.SetForceBarValue(0);
            }
        }
    }

    void Grab(bool grab)
    {
        if (grab)
        {
            for (int i = 0; i < grabStickmanParts.Length; i++)
            {
                // A part that already holds a joint is skipped; the other parts are still checked.
                if (grabConnections[i]) continue;

                var pos = grabStickmanParts[i].FindChild("GrabPoint");
                var stickBody = Physics2D.OverlapCircle(pos.position, grabRadius, grabMask);

                if (stickBody)
                {
                    // The joint lives on the grabbed body and pulls this stickman part; the prefab
                    // must carry a FixedJoint2D or the casts below throw.
                    var joint = (Instantiate(_grabConnection, pos.position, Quaternion.identity) as Transform).GetComponent<Joint2D>();
                    joint.transform.SetParent(stickBody.transform);
                    joint.connectedBody = grabStickmanParts[i].GetComponent<Rigidbody2D>();

                    Debug.Log("grab " + joint.transform.InverseTransformPoint(pos.position));
                    ((FixedJoint2D)joint).connectedAnchor = joint.gameObject.transform.InverseTransformPoint(pos.position);
                    ((FixedJoint2D)joint).breakForce = grabForce;

                    if (grabConnections[i]) Destroy(grabConnections[i].gameObject);
                    grabConnections[i] = joint;
                }
            }
        }

        else
        {
            for (int i = 0; i < grabConnections.Length; i++)
            {
                if (grabConnections[i]) Destroy(grabConnections[i].gameObject);
            }
        }
    }

    void Kick(float _forcePercent)
    {
        rootBoneRB.AddForce(GetDirectionFromPointToCursor(rootBone.position) * kickForce * _forcePercent);
    }

    void Move()
    {
        // Running drains one energy unit per second of touch; nothing here stops it from going
        // below zero.
        currentEnergy -= Time.deltaTime;
        UIManager.ui.SetEnergy(currentEnergy / maxEnergy);

        Vector3 direction = GetDirectionFromPointToCursor(rootBone.position);

        // Tilts the root toward the touch side by a fixed 5 degrees.
        rootBoneRB.MoveRotation(direction.x > 0 ? 5 : -5);
        rootBoneRB.AddForce(direction * moveForce);
    }

    Vector3 GetDirectionFromPointToCursor(Vector3 originPos)
    {
        Ray ray = gameCamera.ScreenPointToRay(Input.mousePosition);
        // The touch ray is projected onto the z = 0 plane, which is where the 2D bodies lie.
        Plane plane = new Plane(Vector3.forward, new Vector3(gameCamera.transform.position.x, gameCamera.transform.position.y, 0));
        float rayDistance;
        if (plane.Raycast(ray, out rayDistance))
        {
            // Returns a unit vector from the root bone, ignoring originPos; zero if the ray is
            // parallel to the plane.
            return (ray.GetPoint(rayDistance) - rootBone.position).normalized;
        }

        return new Vector3(0, 0, 0);
    }
}
