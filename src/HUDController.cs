/*
 * Runs the in-level HUD. It freezes the scene behind a loading screen and then a tap-to-start
 * screen, drives a countdown or count-up timer each frame, and routes the end of a run to the
 * crash, level-finished or game-finished screen. Time.timeScale doubles as state: 0.01 before the
 * tap, 0 while paused and 1 while playing, and the timer advances only at 1. The showing,
 * level_finished, isShowCrash and paused flags keep each end screen from opening twice. The static
 * IsBackFormHUD tells the garage that the player left through the main-menu button.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class HUDController : MonoBehaviour 
{
    /// <summary>
    /// Levels are stored 0-based, so index 29 is the last of the 30. LevelFinished and
    /// NextLevelClick test for 29 directly.
    /// </summary>
    public const int TOTAL_LV = 30;
    public GameObject PreCrashScreen;
	public GameObject CrashScreen;
	public GameObject LevelFinishedScreen;
	public GameObject GameFinishedScreen;
	public GameObject PauseScreen;
	public GameObject taptostartScreen;
	public GameObject taptostartLoadingScreen;


	public EdyMobileController edy_mobile_controller;
	public GameObject SteeringWheelOutside;
	public GameObject SteeringWheelInside;
    bool level_finished = false;
    bool showing = false;
    bool paused = false;
	public Text ShowRewardCoin;             //奖励金币
	public Text ShowTimeObj;				// Show remaining/elapsed time of the player. 	//显示时间
    public Text GameTimeObj;
    public Text GameTimeObj_failed;
	public GameObject[] hud_buttons;
    public float showtime = 0f;
    public float gametime = 0f ;
    int fen;
    float miao;
    string miaoxianshi;
	DateTime curTime;
	bool isRunning;
    bool isShowCrash = false;
    public Slider hp;
	GameObject CurTruck;
	ViewSwitchingControl viewCtrl;
	//finished
	public GameObject LevelFishAnniu;   //过关
	public GameObject CrashAnniu;  // 碰撞时
	bool target = false;
	public string levelType;
    //时间开关
    public bool isJishiqi = false;
    public GameObject hudObj;
    public List<int> PreLevelTime;

    public static bool IsReseting = false;
    public Image cameraUI;
    public static bool IsBackFormHUD;
    public float StartTime;
    #region
    //卡车时间
    public float[] tongGuanShiJian_Truck;
    //巴士时间
    public float[] tongGuanShiJian_Bus;
#endregion
    GameSelectScene gss;
    void Awake()
    {
        gss = FindObjectOfType<GameSelectScene>();
    }
    public void HideMenuBtns()
	{
		
		for(int i = 0; i < hud_buttons.Length; i++)
		{
			hud_buttons[i].SetActive(false);
		}
	}
	public static HUDController _instanceHUD = null;
  
    void Start () 
	{
        _instanceHUD = this;
        IsBackFormHUD = false;
        StartTime = Time.time;
        AudioListener.pause = false;
        Time.timeScale = 1;
        CurTruck = GameObject.FindWithTag("Player");
		if(CurTruck!=null)
		{
			viewCtrl = CurTruck.transform.GetComponent<ViewSwitchingControl>();
			if(viewCtrl!=null)
			{
				viewCtrl.SetViewPoint(false);
			}
			SwitchSteeringWheel(true);
		}
        // At 0.01, a scaled two-second wait would last about 200 seconds, so fireTaptostartScreen
        // measures real time instead.
        Time.timeScale = 0.01f;
		AudioListener.pause = true;
		taptostartLoadingScreen.SetActive(true);
		StartCoroutine(fireTaptostartScreen(2));
        miaoxianshi = "00.0";
        fen = (int)showtime / 60;
        gametime = 0f;
        SaveController.car_hp = 100;
        // The hp slider is shown only outside level mode.
        if (SaveController.IsLevelMode())
        {
            hp.gameObject.SetActive(false);
        }
		LevelFishAnniu.gameObject.SetActive (false);
		CrashAnniu.gameObject.SetActive (false);

        tongguanshijian();
	}
    //通关时间
    public void tongguanshijian()
    {
        int SelectedLv = SaveController.GetSelectedLevel();
        if (VersionController.instance.IsVersion(VersionController.VersionType.Version_Bus))
        {
            // The per-version arrays are indexed by the 0-based selected level, so each needs an
            // entry for every level up to 29.
            showtime = tongGuanShiJian_Bus[SelectedLv];
        }
        else
        {
            showtime = tongGuanShiJian_Truck[SelectedLv];
        }
    }
	void closeStartScreens()
	{
		taptostartLoadingScreen.SetActive(false);
		taptostartScreen.SetActive(true);
	}
	IEnumerator fireTaptostartScreen(float seconds)
	{
		// realtimeSinceStartup ignores timeScale, so this loop ends after the given real seconds
		// even while the scene runs at 0.01 speed.
		float pauseEndTime = Time.realtimeSinceStartup + seconds;
		while (Time.realtimeSinceStartup < pauseEndTime)
		{
			yield return 0;
		}
		
		closeStartScreens();
	}
	public void TappedToStart()
	{
		Time.timeScale = 1;
		AudioListener.pause = false;
		taptostartScreen.SetActive(false);
		isRunning = true;
		curTime = DateTime.UtcNow;
	}

	void SwitchSteeringWheel(bool outside)
	{
		SteeringWheelOutside.SetActive(outside);
		SteeringWheelInside.SetActive(!outside);
		edy_mobile_controller.outsideSteer = outside;
		// The inside wheel image is forced to opaque white only when the vehicle has no
		// SteeringWheel transform.
		if(!outside && viewCtrl.SteeringWheel==null)
			SteeringWheelInside.GetComponent<Image>().color = new Color(1f,1f,1f,1f);
	}
    void Update()
    {
		if(Input.GetKeyDown (KeyCode.Escape))
		{
			ShowPauseScreen ();
		}
		if(viewCtrl!=null && viewCtrl.IsFirstPerson && viewCtrl.SteeringWheel!=null)
		{
			// Each frame in first-person view, the inverted Z rotation of the on-screen inside
			// wheel is copied onto the vehicle's SteeringWheel.
			viewCtrl.SteeringWheel.localEulerAngles = new Vector3(viewCtrl.SteeringWheel.localEulerAngles.x, viewCtrl.SteeringWheel.localEulerAngles.y, -SteeringWheelInside.transform.localEulerAngles.z);
		}

		// A whole number of seconds prints without a decimal, such as "15", so ".0" is appended to
		// keep the seconds text in the same shape used by the end screens.
		if (miao % 1 == 0 && !miaoxianshi.EndsWith (".0"))
		{
			miaoxianshi = miaoxianshi + ".0";
			
		}

		// The timer runs only after the tap, at normal time scale, and while no end screen or
		// pause is active.
		if(!paused && !level_finished && !showing  && !isShowCrash && isRunning  && Time.timeScale == 1)
		{
          
            //计时器
            if (SaveController.game_type == 2)
            {

                // game_type 2 counts showtime down from the limit set by tongguanshijian. Below
                // zero it clamps to 0, clears the text and opens the crash screen.
                showtime -= Time.deltaTime;

                // The cast applies to showtime before dividing, so 75.34 seconds gives fen 1.
                fen = (int)showtime / 60;
                miao = (showtime - fen * 60) % 60;
                // Rounds the leftover seconds to tenths. For example, 75.34 gives miao 15.3 and
                // the text 01:15.3, while 65.34 gives 01:05.3.
                miao = Mathf.Round((showtime - fen * 60) * 10f) / 10f;

                if (fen < 10)
                {
                    if (miao < 10)
                    {
                        ShowTimeObj.text = "0" + fen.ToString() + ":" + "0" + miao.ToString();

                    }
                    else
                    {
                        ShowTimeObj.text = "0" + fen.ToString() + ":" + miao.ToString();

                    }
                    
                }
                else
                {
                    if (miao < 10)
                    {
                        ShowTimeObj.text = fen.ToString() + ":" + "0" + miao.ToString();

                    }
                    else
                    {
                        ShowTimeObj.text = fen.ToString() + ":" + miao.ToString();

                    }

                }
                miaoxianshi = miao.ToString();
                if (showtime < 0)
                {
                    showtime = 0;


                    ShowTimeObj.text = "";
                    ShowCrashScreen();
                }
                // These labels show wall-clock time since TappedToStart, separate from the scaled
                // showtime.
                TimeSpan ds = (DateTime.UtcNow - curTime);
                GameTimeObj.text = string.Format("{0:D2}:{1:D2}", ds.Minutes, ds.Seconds);
                GameTimeObj_failed.text = string.Format("{0:D2}:{1:D2}", ds.Minutes, ds.Seconds);
            }
            // game_type 1 counts up instead and shows wall-clock minutes and seconds on all three
            // labels.
            if (SaveController.game_type == 1)
            {
                showtime += Time.deltaTime;
                fen = (int)showtime / 60;
                miao = (showtime - fen * 60) % 60;
                miaoxianshi = miao.ToString();
                TimeSpan ds = (DateTime.UtcNow - curTime);
                ShowTimeObj.text = string.Format("{0:D2}:{1:D2}", ds.Minutes, ds.Seconds);
                GameTimeObj.text = string.Format("{0:D2}:{1:D2}", ds.Minutes, ds.Seconds);
                GameTimeObj_failed.text = string.Format("{0:D2}:{1:D2}", ds.Minutes, ds.Seconds);
            }
			
        }
      
	
    }
    
	public void LevelFinished()
	{
		// The timer text is overwritten with the final value only when the current controller has
		// not reported finished.
		if (!gss.GetCurControll().IsFinished())
		{
			ShowTimeObj.text = fen.ToString() + ":" + miaoxianshi;
		}
        TimeSpan ds = (DateTime.UtcNow - curTime);
        GameTimeObj.text = string.Format("{0:D2}:{1:D2}", ds.Minutes, ds.Seconds);
        GameTimeObj_failed.text = string.Format("{0:D2}:{1:D2}", ds.Minutes, ds.Seconds);
		if(SaveController.GetSelectedLevel() == 29)
        {
               //show game finished if user is on the last level.
               ShowGameFinishedScreen();
               return;
        }
        // Saved progress is raised only when this level reaches past it. With 3 saved, finishing
        // level 3 saves 4, while replaying level 1 saves nothing.
        if(SaveController.GetSelectedLevel() +1 > SaveController.GetLevels())
        {
               SaveController.SaveLevel(SaveController.GetSelectedLevel() + 1);
        }

		int rewardCoin = 0;
		// The reward grows by 40 per level: level 0 pays 100 and level 5 pays 300.
		rewardCoin = 100 + SaveController.GetSelectedLevel () * 40;
		SaveController.SavePoints (rewardCoin);
		ShowRewardCoin.text = "+" + rewardCoin.ToString ();
        ShowLevelFinishedScreen();
      
    }
    public void ResetTruck()
    {
        // Resets are limited to one per 1.5 seconds, counted from level start or the last reset.
        // Each reset lifts the vehicle 5 units in place and sets IsReseting.
        if (Time.time - StartTime > 1.5f)
        {
            StartTime = Time.time;
            Vector3 p = CurTruck.transform.localPosition;
            CurTruck.transform.localPosition = new Vector3(p.x, p.y + 5f, p.z);
            IsReseting = true;
        }
    }
    public void ShowPreCrashScreen3()
    {
        // Because this sets showing, a later ShowLevelFinishedScreen call does nothing.
        if (!showing)
        {
            showing = true;
            PreCrashScreen.SetActive(true);
        }
    }

    public void ShowLevelFinishedScreen()
    {
       
        if (!showing)
        {
            showing = true;
            // Marks the run as finished before calling ShowCrashScreen, which then opens the
            // level-finished branch instead of the crash one.
            level_finished = true;
            //为了防止出现碰撞盒后触发撞毁界面，这里要做可能性处理
            ShowCrashScreen();

        }
    }
	public void ShowGameFinishedScreen()
    {
        GameFinishedScreen.SetActive(true);
		hudObj.SetActive (false);
    }
    public void ShowPauseScreen()
    {
        // The interstitial is requested on every call, even when the game is already paused.
        CytarenSdk.Instance.ShowInterstitial();
        if (!paused)
        {
            paused = true;
            Time.timeScale = 0;
            AudioListener.pause = true;
            PauseScreen.SetActive(true);
        }
    }
	public void ShowCrashScreen()
	{
        if (isShowCrash)
            return;
        isShowCrash = true;
        hudObj.SetActive(false);
        GameObject cartruck = GameObject.FindWithTag("PlayerBox");
        // Any end screen turns the PlayerBox collider from a trigger into a solid collider.
        if (cartruck.GetComponent<BoxCollider>() != null)
        {
            cartruck.GetComponent<BoxCollider>().isTrigger = false;
        }
		//判断如果碰撞了隐形墙壁的话，不显示撞毁界面，而是显示过关界面
		if (!level_finished) {
			PreCrashScreen.SetActive (false);
			CrashScreen.SetActive (true);
            CytarenSdk.Instance.ShowInterstitial();
			ShowTimeObj.text = fen.ToString () + ":" + miaoxianshi;
			TimeSpan ds = (DateTime.UtcNow - curTime);
			GameTimeObj.text = string.Format("{0:D2}:{1:D2}", ds.Minutes, ds.Seconds);
			GameTimeObj_failed.text = string.Format("{0:D2}:{1:D2}", ds.Minutes, ds.Seconds);
			// The buttons appear 0.5 seconds after the screen, and ShowPasslevel is invoked after
			// another 0.5 seconds.
			Invoke("Crashhanniu",0.5F);
		} else {
            CytarenSdk.Instance.ShowInterstitial();
			LevelFinishedScreen.SetActive (true);
			Invoke("LevelFishanniu",0.5F);
		}
    }
	public void LevelFishanniu()
	{
        if (SaveController.game_type == 2 || SaveController.game_type == 1)
        {
            LevelFishAnniu.gameObject.SetActive(true);
           
           
        }
         Invoke("ShowPasslevel", 0.5F);
	}
	public void Crashhanniu()
	{
        if (SaveController.game_type == 2 || SaveController.game_type == 1)
        {
            CrashAnniu.gameObject.SetActive(true);
            
            
        }
        Invoke("ShowPasslevel", 0.5F);
	}
	public void ShowPasslevel()
	{
	}
    public void ResumeClick()
    {
        paused = false;
        PauseScreen.SetActive(false);
        AudioListener.pause = false;
        Time.timeScale = 1;
    }
    
    public void RestartLevelClick()
    {
        Application.LoadLevel(Application.loadedLevel);
    }
	public void CameraSwitch()
	{
		if(viewCtrl!=null)
		{
			// Passing the current view means that leaving first person shows the outside wheel,
			// and entering it shows the inside one.
			SwitchSteeringWheel(viewCtrl.IsFirstPerson);
			viewCtrl.SetViewPoint(!viewCtrl.IsFirstPerson);
		}
	}
	public void NextLevelClick()
	{
		int Curlevel;
		Curlevel=SaveController.GetSelectedLevel();
		if (Curlevel == 29) {
			ShowGameFinishedScreen ();
			return;
		}
		Curlevel++;
		// Saves the next index as the selected level and reloads the version's scene to play it.
		SaveController.SaveSelectedLevel (Curlevel);
		VersionController.LoadVersionScene ();
    }
	public void MainMenuClick()
	{
		// The garage's Start reads this to tell a return from the HUD apart from a fresh entry.
		IsBackFormHUD = true;
		Application.LoadLevel ("SelectLevel");
	}

}
