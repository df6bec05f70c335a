using UnityEngine;

/// <summary>
/// Switches the vehicle between the chase camera and the in-cab camera.
/// </summary>
public class ViewSwitchingControl : MonoBehaviour
{
    public GameObject FirstPersonCamera;
    public GameObject ThirdPersonCamera;
    /// <summary>
    /// The cab's steering wheel model; may be unset.
    /// </summary>
    public Transform SteeringWheel;
    public bool IsFirstPerson;

    public void SetViewPoint(bool firstPerson)
    {
        IsFirstPerson = firstPerson;
        FirstPersonCamera.SetActive(firstPerson);
        ThirdPersonCamera.SetActive(!firstPerson);
    }
}
