/*
 * Base turret. Awake starts a loop that calls the virtual Shoot at once and then every shootDelay
 * seconds, while Update aims head. With a target in range, the head turns toward it at about
 * rotateSpeed degrees per second. Without a target it sweeps along a sine between minAngle and
 * maxAngle, offset by -90.
 */
using UnityEngine;
using System.Collections;

public class Turret : MonoBehaviour {

    public float shootDelay;
    public float shootSpeed;
    public float damage;

    public float shootDistance = 10;
    public float penetration = 0.05f;

    public float rotateSpeed;
    [Range(0, 360)]
    public float minAngle;
    [Range(0, 360)]
    public float maxAngle;
    private float targetRot;

    bool canShoot = true;

    public Transform head;

    public Transform target;
    Quaternion targetRotation;

    public virtual void Awake()
    {
        targetRot = minAngle;
        this.StartCoroutine(waitShoot());
    }

    public virtual void Update()
    {
        if (target)
        {
            if ((target.position - head.position).sqrMagnitude <= shootDistance * shootDistance)
            {
                targetRotation = head.localRotation * Quaternion.FromToRotation(head.right, new Vector3(target.position.x, target.position.y, head.position.z) - head.position);
                // Dividing by the remaining angle makes each Slerp step about
                // rotateSpeed·deltaTime degrees, e.g. 90 at 60 fps is 1.5 degrees per frame.
                head.localRotation = Quaternion.Slerp(head.localRotation, targetRotation, Time.deltaTime * rotateSpeed / Quaternion.Angle(head.localRotation, targetRotation));
                head.localRotation = Quaternion.Euler(0, 0, clampAngle(head.localRotation.eulerAngles.z, minAngle, maxAngle));
            }
        }
        else
        {
            targetRot += Time.deltaTime * rotateSpeed;
            head.localRotation = Quaternion.Euler(0, 0, -90 + minAngle + (maxAngle - minAngle) / 2 * Mathf.Sin(targetRot));
        }
    }

    IEnumerator waitShoot()
    {
        canShoot = false;

        Shoot();

        yield return new WaitForSeconds(shootDelay);

        canShoot = true;
        this.StartCoroutine(waitShoot());
    }

    private float clampAngle(float f, float min, float max)
    {
        if (f > min && f < max)
        {
            // An angle strictly inside (min, max) moves to the nearer bound, e.g. 70 with bounds
            // 30 and 90 becomes 90; angles outside come back unchanged.
            return f > min + (max - min) / 2 ? max : min;
        }

        return f;
    }

    public virtual void Shoot() { }
}
