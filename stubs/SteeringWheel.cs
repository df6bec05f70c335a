// Stand-in for the touch steering wheel asset: the wheel's own z turn as a steer value.
using UnityEngine;

public class SteeringWheel : MonoBehaviour
{
    const float MaxAngle = 90f;

    // Turned clockwise (a negative z angle) steers right (+), full lock at MaxAngle either way.
    public float GetClampedValue()
    {
        float angle = transform.localEulerAngles.z;
        if (angle > 180f)
            angle -= 360f;
        return Mathf.Clamp(-angle / MaxAngle, -1f, 1f);
    }
}
