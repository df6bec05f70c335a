/*
 * Ends the run by showing the HUD crash screen when an object tagged cargo leaves this trigger
 * volume.
 */
using UnityEngine;

public class CargoLostDetector : MonoBehaviour {

    private HUDController HUD;

    void Start()
    {
        HUD = (HUDController)GameObject.Find("HUDController").GetComponent(typeof(HUDController));
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "cargo")
        {
            HUD.ShowCrashScreen();
        }

        return;
    }
	
}
