/*
 * Applies terrain damage to the car in free mode. Entering a trigger tagged Terrain costs 5 HP,
 * but only while the Player-tagged body moves faster than 5 along x or z. Each hit updates the HUD
 * health slider, and the crash screen appears once HP reaches zero.
 */
using UnityEngine;

public class CarCollider : MonoBehaviour
{
    public int carindex = 0;
    private int i = 0;
    public EdyMobileController edyMobileCtrl;
    public float HP = 100;

    HUDController HUD;
    void Awake()
    {
        HUD = GameObject.Find("HUDController").GetComponent<HUDController>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Terrain" && SaveController.IsFreeMode())
        {
            GameObject controller = GameObject.FindWithTag("Player");
            if (controller == null)
            {
                Debug.Log("无Tag： Player");
                return;
            }
            if (Mathf.Abs(controller.GetComponent<Rigidbody>().velocity.x) > 5 || Mathf.Abs(controller.GetComponent<Rigidbody>().velocity.z) > 5)
            {
                // carindex cycles 0, 1, 2, 0 on each qualifying hit.
                carindex++;
                if (carindex > 2)
                {
                    carindex = 0;
                }
                triggerEvent();
                ShouDaoDamage(5);
            }
        }
    }

    public void triggerEvent()
    {
    }

    void ShouDaoDamage(int damaged)
    {
        HP -= damaged;
        // The slider takes HP as a fraction of 100, so HP 85 shows 0.85.
        HUD.hp.GetComponent<UnityEngine.UI.Slider>().value = HP / 100;

        if (HP <= 0)
        {
            HP = 0;
            HUD.ShowCrashScreen();
        }
    }
}
