/*
 * Turns on-screen buttons and the W/S keys into CarControl inputs. The handlers only set the gas
 * and brake flags and the gear. Each frame, Update copies the chosen steering wheel's clamped
 * value into steerInput and snaps motorInput and brakeInput to 1 or 0 to match the flags, so a
 * press takes effect on the next frame. car_control must be assigned before Start runs;
 * GameSelectScene assigns it on spawn.
 */
using UnityEngine;

public class EdyMobileController : MonoBehaviour
{
	public SteeringWheel steering_wheel;
    public SteeringWheel steering_wheel_inside;
    public CarControl car_control;

	public GameObject gearD;
	public GameObject gearR;
	
	private bool gas_pressed = false;
	private bool brake_pressed = false;

    public bool outsideSteer = true;
	
	void Start () 
	{

        car_control.motorInput = 0;
		car_control.brakeInput = 0;
	}

	void Update () {
        // outsideSteer chooses which of the two wheel widgets drives steering.
        if (outsideSteer)
        {
		    car_control.steerInput = steering_wheel.GetClampedValue();
        }
        else
        {
            car_control.steerInput = steering_wheel_inside.GetClampedValue();
        }
        
        // Inputs are written only when they differ from the target, so values set elsewhere
        // between 0 and 1 are snapped back.
        if (gas_pressed && car_control.motorInput < 1.0f)
        {
            car_control.motorInput = 1.0f;
        }
        else if (!gas_pressed && car_control.motorInput > 0.0f)
        {
            car_control.motorInput = 0.0f;
        }
        
        if (brake_pressed && car_control.brakeInput < 1.0f)
        {
            car_control.brakeInput = 1.0f;
        }
        else if (!brake_pressed && car_control.brakeInput > 0.0f)
        {
            car_control.brakeInput = 0.0f;
        }

        if(Input.GetKeyDown(KeyCode.W))
        {
            GasPressed();
        }
        else if(Input.GetKeyUp(KeyCode.W))
        {
            GasReleased();
        }

        if(Input.GetKeyDown(KeyCode.S))
        {
            BrakePressed();
        }
        else if(Input.GetKeyUp(KeyCode.S))
        {
            BrakeReleased();
        }


	}

	public void GasPressed()
	{
		gas_pressed = true;
	}
	
	public void GasReleased()
	{
		gas_pressed = false;
	}
	
	public void BrakePressed()
	{
		brake_pressed = true;
        // The two brake lights are switched together, and the check on LightBL guards both.
        if (car_control.LightBL != null)
        {
            car_control.LightBL.enabled = true;car_control.LightBR.enabled = true;
        }

	}
	
	public void BrakeReleased()
	{
		brake_pressed = false;
        if (car_control.LightBL != null)
        {
            car_control.LightBL.enabled = false; car_control.LightBR.enabled = false;
        }

	}
	
	/// <summary>
	/// Clicking the D button switches to reverse: the R button appears and gearInput becomes -1.
	/// GearRClick undoes this and sets gearInput to 1.
	/// </summary>
	public void GearDClick()
	{
		gearD.SetActive(false);
		gearR.SetActive(true);
		car_control.gearInput = -1;
	}
	
	public void GearRClick()
	{
		gearD.SetActive(true);
		gearR.SetActive(false);
		car_control.gearInput = 1;
	}
}
