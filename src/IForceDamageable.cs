/*
 * Contract for objects that take damage from a force magnitude, contact point and force vector.
 */
using UnityEngine;

public interface IForceDamageable
{
    void TakeDamage(float force, Vector3 point, Vector3 forceVector);
}
