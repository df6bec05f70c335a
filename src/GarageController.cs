/*
 * Drives the vehicle garage screen. It collects the children of the instantiated ShowCars prefab
 * as the vehicles, shows only the one at the selected index, and lets the player cycle through
 * them, buy one with saved points or unlock one through the payment success event. Refresh is the
 * one place that syncs the visible car, buy button, price and points text, so every action that
 * changes selection or ownership ends by calling it. On first run it unlocks vehicle 0 and grants
 * points. Play and freemode leave the scene for level select or the game.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GarageController : MonoBehaviour {
	public GameObject lokot;
	public GameObject buyButton;
	/// <summary>
	/// Prices are indexed by vehicle position, so there must be an entry for each child of
	/// ShowCars. A price of 0 shows no price text.
	/// </summary>
	int[] prices = new int[]{ 0, 9000, 14000, 8000, 12000 };
    string[] IapPrices = new string[] { "0","INR 10","INR 20" };
	public Text BuyLabel;
	public Text pointsText;
	public Text priceText;
	public Text notEnoughMoney;
	public int selected;
	GameObject[] vehicles;
	public GameObject XuanChe;
	public GameObject ModeSelect;
	public GameObject cheku;
    public Image Gar_Left;
    public Image Gar_Right;
    public GameObject ADImage;
    public GameObject Loading;
	public static GarageController _instance;
	void Start()
	{
        _instance = this;
        GameObject go=Instantiate(VersionController.instance.ShowCars);
		if(vehicles == null && go!=null)
		{
			vehicles = new GameObject[go.transform.childCount];
			for(int i = 0; i < vehicles.Length; i++)
				vehicles[i] = go.transform.GetChild(i).gameObject;
		}
		// The firstrun flag makes this block run once per install. SavePoints adds its argument,
		// so with 3 levels saved the player gets 3000 points.
		if(PlayerPrefs.GetInt("firstrun", 0) == 0)
		{
			SaveController.UnlockVehicle(0);
			int points = SaveController.GetLevels() * 1000;
			SaveController.SavePoints(points);
			PlayerPrefs.SetInt("firstrun", 1);
		}
		Refresh();

        if (VersionController.instance.Garage_Left != null && VersionController.instance.Garage_Right != null)
        {
            Gar_Left.overrideSprite = VersionController.instance.Garage_Left;
            Gar_Right.overrideSprite = VersionController.instance.Garage_Right;
        }
		
		// IsBackFormHUD is set by the HUD's main-menu button. Both branches show XuanChe, but only
		// a fresh entry also shows cheku and hides ModeSelect.
		if(HUDController.IsBackFormHUD)
		{
			XuanChe.gameObject.gameObject.SetActive(true);
		}
		else
		{
			XuanChe.gameObject.gameObject.SetActive(true);
			cheku.gameObject.SetActive (true);
			ModeSelect.gameObject.SetActive (false);
		}
        ADImage.SetActive(false);
	}
    private void OnEnable()
    {
        // Removing the handler before adding it keeps a single subscription if OnEnable runs
        // again.
        SaveController.OnCoinChange -= OnCoinChange;
        SaveController.OnCoinChange += OnCoinChange;
        CytarenSdk.PaySuccess -= IAPPaySuccess;
        CytarenSdk.PaySuccess += IAPPaySuccess;
    }

    private void OnDisable()
    {
        SaveController.OnCoinChange -= OnCoinChange;
        CytarenSdk.PaySuccess -= IAPPaySuccess;
    }

    public void OnCoinChange()
    {
        pointsText.text = SaveController.GetPoints() + "";
    }
    public Transform CurrentVehicle()
    {
        return vehicles[selected].transform;
    }
    public void Refresh()
    {
        pointsText.text = SaveController.GetPoints() + "";
        priceText.text = string.Empty;
        int i = 0;
        foreach(GameObject g in vehicles)
        {
            if(selected == i)
            {
                if(SaveController.IsVehicleUnlocked(selected) == 1)
                {
                    buyButton.SetActive(false);
                }
                else
                {
                    buyButton.SetActive(true);
                    if(prices[selected] > 0)
                    {
                        priceText.text = prices[selected] + "";
                    }
                }
                g.SetActive(true);
            }
            else
                g.SetActive(false);
            i++;
        }
    }
    public void Next()
    {
        selected++;
        // Selection wraps around: with five vehicles, Next from index 4 gives 0 and Previous from
        // 0 gives 4.
        if(selected >= vehicles.Length)
            selected = 0;
        Refresh();
    }
    public void Previous()
    {
        selected--;
        if(selected < 0)
            selected = vehicles.Length - 1;
        Refresh();
    }
    public void Play()
    {
        // IsVehicleUnlocked returns 1 for owned vehicles; for a locked vehicle this method does
        // nothing.
        if(SaveController.IsVehicleUnlocked(selected) == 1)
        {
            SaveController.SetSelectedVehicle(selected);
			XuanChe.gameObject.gameObject.SetActive(false);
			levelmode();			 
        }
    }
	public void levelmode()
	{
		SaveController.SetLevelMode();
		Application.LoadLevel("SelectLevel");
	}
	public void freemode()
	{
		SaveController.SetFreeMode();
		Loading.SetActive (true);
		Application.LoadLevel("GameScene");		
	}
    public void Buy()
    {
        // SavePoints takes a delta, so the price is passed negated. With 10000 points, buying a
        // 9000 vehicle leaves 1000.
        if(SaveController.GetPoints() >= prices[selected])
        {
            SaveController.SavePoints(-prices[selected]);
            SaveController.UnlockVehicle(selected);
        }
        else
        {
            showToast("Not enough coins!");
        }
        Refresh();
    }
    public void showToast(string msg)
    {
        // Toasts exist only on Android, and elsewhere the message is dropped. The Toast is built
        // inside runOnUiThread because Android requires UI work on its main thread, and duration 1
        // is the long toast length.
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        AndroidJavaClass unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject mContext = unityActivity.GetStatic<AndroidJavaObject>("currentActivity");
        mContext.Call("runOnUiThread",new AndroidJavaRunnable(()=>{
			using (AndroidJavaClass toastClass = new AndroidJavaClass("android.widget.Toast"))
			{
				AndroidJavaObject toast = toastClass.CallStatic<AndroidJavaObject>("makeText", mContext, msg, 1);
				toast.Call("show");
			}
		}));
    }
    public void IAPPaySuccess(string index)
    {
        SaveController.UnlockVehicle(selected);
        Refresh();
    }

    IEnumerator FadeIn()
    {
        notEnoughMoney.enabled = true;
        yield return new WaitForSeconds(1f);
        notEnoughMoney.enabled = false;
    }

    public int freePoints = 500;
    public void WatchAd()
    {
        CytarenSdk.ShowVideoAd(FreePoints);
    }
    public void FreePoints()
    {
        SaveController.SavePoints(freePoints);
    }
}
