/*
 * Car adds nothing to Vehicle and inherits its input-driven wheel-motor driving.
 */
using UnityEngine;

public class Car : Vehicle
{
}
