/*
 * Detects crashes in two ways. Each frame, a z rotation inside (75,180) or (240,285) degrees shows
 * the crash screen. Outside level mode, hitting the object named Terrain takes health from the
 * shared SaveController.car_hp, refreshes the HUD slider and plays a crash sound; the crash screen
 * appears at zero.
 */
using UnityEngine;

public class CrashDetector : MonoBehaviour {

    private float rotation;

    public HUDController HUD;

    void Start()
    {
        HUD = (HUDController)GameObject.Find("HUDController").GetComponent(typeof(HUDController));
    }

	void Update () 
    {
        rotation = transform.eulerAngles.z;

        if ((rotation > 240 && rotation < 285) || (rotation > 75 && rotation < 180))
        {
            HUD.ShowCrashScreen();
        }
	}

    
    void OnCollisionEnter(Collision _col)
    {
        if (_col.gameObject.name == "Terrain")
        {
            // The first terrain contact after a reset only clears the flag, so putting the car
            // back costs no health.
            if (HUDController.IsReseting)
            {
                HUDController.IsReseting = false;
                return;
            }
            if (SaveController.IsLevelMode())
                return;
            Vector3 vel = rigidbody.velocity;
            // Speeds above 1.8 on x or z cost 20 HP and speeds above 0.8 cost 10; slower contacts
            // cost nothing.
            if (Mathf.Abs(vel.x) > 1.8f || Mathf.Abs(vel.z) > 1.8f)
            {
                SaveController.car_hp -= 20;                UpdateHpBar();
            }
            else if (Mathf.Abs(vel.x) > 0.8f || Mathf.Abs(vel.z) > 0.8f)
            {
                SaveController.car_hp -= 10;                 UpdateHpBar();
            }
        }
    }

    void UpdateHpBar()
    {
        if (SaveController.car_hp <= 0)
        {
            SaveController.car_hp = 0;
        }
        // Health is clamped at zero before the slider is set, so 10 minus 20 shows 0.
        HUD.hp.GetComponent<UnityEngine.UI.Slider>().value = SaveController.car_hp / 100.0f;
        if (SaveController.car_hp <= 0)
        {
            HUD.ShowCrashScreen();
        }

        CarSound snd = GetComponent<CarSound>();
        snd.PlayOneTime( snd.CrashSound , Camera.main.transform.position , 1.0f);
    }
}
