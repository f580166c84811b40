/*
 * Drives a wheeled body from the Horizontal input axis. Each frame, Update picks a motor speed,
 * and Move copies one JointMotor2D into every wheel joint, with its torque set to motorForce.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Vehicle : MonoBehaviour, IVehicle
{
    public WheelJoint2D[] wheels;

    JointMotor2D motor;

    Rigidbody2D car;

    public float motorForce = 500;
    public float motorSpeed = 500;
    public float rotateSpeed = 10;
    public float pushForce = 10;

    public Vehicle()
    {

    }

    void Awake()
    {
        car = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        // Without input the motors are set to speed 0, so the wheels stop driving after release.
        if (Input.GetAxis("Horizontal") != 0)
        {
            Move(motorSpeed * Input.GetAxis("Horizontal"));
        }
        else Move(0);
    }

    public void Move(float speed)
    {
        // JointMotor2D is a struct, so the edited copy has to be assigned to each wheel for the
        // change to take effect.
        motor.motorSpeed = speed;
        motor.maxMotorTorque = motorForce;

        for (int i = 0; i < wheels.Length; i++)
        {
            wheels[i].motor = motor;
        }
    }

    public void UseSpecialAction()
    {

    }
}
