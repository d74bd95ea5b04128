/*
 * Drives the ship with physics: input callbacks store a steering value and a signed throttle, and
 * each physics step turns them into yaw torque and horizontal thrust, caps horizontal speed at
 * maxSpeed and pushes against sideways sliding. Steering and throttle are set to zero whenever
 * GameManager reports inputs disabled.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class ShipMovementController : MonoBehaviour
{
    public float maxSpeed = 100f;
    public float timeToMaxSpeed = 5f;
    public float torque;

    float accelerationPerSec;

    float direction;
    float acceleration;

    Rigidbody rigidbody;

    void Start()
    {
        rigidbody = GetComponent<Rigidbody>();
        // E.g. 100 / 5 gives 20 units/s² at full throttle.
        accelerationPerSec = maxSpeed / timeToMaxSpeed;
    }//start

    void FixedUpdate()
    {
        //rotation
        Vector3 torqueVec = transform.up * torque * direction * Time.deltaTime;
        // VelocityChange ignores mass, so torque is a direct angular velocity change per step.
        rigidbody.AddTorque(torqueVec, ForceMode.VelocityChange);       
        //acceleration
        Vector3 planarForward = new Vector3(transform.forward.x, 0, transform.forward.z);
        // Y is dropped so thrust stays horizontal even when the nose pitches on the suspension.
        rigidbody.AddForce(planarForward * acceleration, ForceMode.Acceleration);
        //velocity limit
        Vector3 planarVelocity = new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z);
        // Only the horizontal part is capped; vertical speed is kept for gravity and suspension.
        if (planarVelocity.magnitude > maxSpeed)
        {
            planarVelocity = planarVelocity.normalized * maxSpeed;
            rigidbody.velocity = new Vector3(planarVelocity.x, rigidbody.velocity.y, planarVelocity.z);
        }//if
        //drag
        float skidAmount = Vector3.Dot(planarVelocity, transform.right);

        // skidAmount is the sideways speed; e.g. 4 units/s sideways gives 4 units/s² pushed back
        // along -right each step.
        rigidbody.AddForce(-transform.right * skidAmount, ForceMode.Acceleration);
    }//FixedUpdate

    #region Inputs
    void OnSteer(InputValue value)
    {
        // Writing 0 here clears a value left from before inputs were disabled.
        if (GameManager.Instance.inputsEnabled == false) { direction = 0; return; }
        direction = value.Get<float>();
    }

    void OnAccelerate(InputValue value)
    {
        if (GameManager.Instance.inputsEnabled == false) { acceleration = 0; return; }
        acceleration = value.Get<float>() * accelerationPerSec;
    }

    void OnBrake(InputValue value)
    {
        if (GameManager.Instance.inputsEnabled == false) { acceleration = 0; return; }
        // Brake input becomes negative acceleration, which also drives the ship backwards.
        acceleration = -value.Get<float>() * accelerationPerSec;
    }

    void OnRestart(InputValue value)
    {
        // Restart works whether or not inputs are enabled.
        GameManager.Instance.startRace();
    }
    #endregion
}//ShipMovementController
