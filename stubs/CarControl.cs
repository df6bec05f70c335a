// Stand-in for the vehicle physics asset's car controller: plain speed from motor, brake and gear, turning from steer.
using UnityEngine;

public class CarControl : MonoBehaviour
{
    const float Acceleration = 5f;      // units/s² at full motor
    const float TopSpeed = 20f;
    const float ReverseTopSpeed = 5f;
    const float BrakeDeceleration = 10f;
    const float RollingDeceleration = 1f;
    const float TurnPerUnit = 3f;       // degrees of yaw per unit travelled at full steer

    public float motorInput;
    public float brakeInput;
    public float steerInput;
    public int gearInput = 1;
    public Light LightBL;
    public Light LightBR;

    private float speed;

    void Update()
    {
        float dt = Time.deltaTime;
        float target = gearInput < 0 ? -ReverseTopSpeed : TopSpeed;
        if (motorInput > 0)
            speed = Approach(speed, target, Acceleration * motorInput * dt);
        else
            speed = Approach(speed, 0, RollingDeceleration * dt);
        if (brakeInput > 0)
            speed = Approach(speed, 0, BrakeDeceleration * brakeInput * dt);

        float distance = speed * dt;
        transform.rotation = transform.rotation * Quaternion.AngleAxis(steerInput * TurnPerUnit * distance, Vector3.up);
        transform.position += transform.forward * distance;

        Rigidbody body = GetComponent<Rigidbody>();
        if (body != null)
            body.velocity = transform.forward * speed;
    }

    static float Approach(float value, float target, float step)
    {
        if (value < target)
            return Mathf.Min(value + step, target);
        return Mathf.Max(value - step, target);
    }
}
