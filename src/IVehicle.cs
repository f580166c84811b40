/*
 * Contract for vehicles that drive at a given speed and perform a special action.
 */
using UnityEngine;

public interface IVehicle
{
    void Move(float speed);

    void UseSpecialAction();
}
