/*
 * Fills a two-item gift panel from one delimited string and pays coins for each item. Payment
 * comes either right away after opening a link or after a rewarded video. The pending video reward
 * is held in coins between the click and VideoRewarded, which pays it, shows the awarded panel and
 * clears it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gift class represent gift at gift panel.
/// Also this class contains spplication logic for show ads and rewarding player.
/// </summary>
public class Gift : MonoBehaviour {
	#region EditorProperty
	public GameObject gift_dialog;
	public GameObject awarded_panel;

	public Sprite icon_video;
	public Sprite icon_download;
	public Sprite icon_follow;
	public Sprite icon_heart;

	public Image item1_icon;
	public Text item1_title;
	public Text item1_description;
	public Text item1_button;

	public Image item2_icon;
	public Text item2_title;
	public Text item2_description;
	public Text item2_button;

	public int coins1;
	public int coins2;
	#endregion
	#region Properties
	private int coins;

	public string icon1 = string.Empty;
	public string title1 = string.Empty;
	public string description1 = string.Empty;
	public string button1 = string.Empty;
	public string url1 = string.Empty;


	public string icon2 = string.Empty;
	public string title2 = string.Empty;
	public string description2 = string.Empty;
	public string button2 = string.Empty;
	/// <summary>
	/// Because of this default, item 2 plays a video until SetData sets a different url.
	/// </summary>
	public string url2 = "unityads";
	#endregion
	#region Methods
	public void HideAllDialogs(){
		awarded_panel.SetActive (false);
		gift_dialog.SetActive (false);
	}
	public void HideAwardedDialog(){
		awarded_panel.SetActive (false);
	}
	public void ShowGiftsDialog(){
		gift_dialog.SetActive (true);
		awarded_panel.SetActive (false);
	}
	public void ShowAwardedDialog(){
		awarded_panel.SetActive (true);
	}
	public void SetData(string data){
		// Expects twelve fields split on "<->". Fields 0 to 5 are item 1's icon, title,
		// description, coins, button and url, and fields 6 to 11 are the same for item 2. Fewer
		// fields make the indexing throw.
		string[] list = data.Split (new string[]{ "<->" }, System.StringSplitOptions.None);
		icon1 = list [0];
		title1 = list [1];
		description1 = list [2];
		try{
			// A non-numeric coins field leaves coins1 at 0.
			int.TryParse(list[3],out coins1);
		}catch{

		}
		button1 = list [4];
		url1 = list [5];

		icon2 = list [6];
		title2 = list [7];
		description2 = list [8];
		try{
			int.TryParse(list[9],out coins2);
		}catch{

		}
		button2 = list [10];
		url2 = list [11];
		// The icon keywords "download", "follow" and "heart" each pick their own sprite, and any
		// other value falls back to the video icon.
		if (icon1 == "download") {
			item1_icon.sprite = icon_download;
		} else if (icon1 == "follow") {
			item1_icon.sprite = icon_follow;
		} else if (icon1 == "heart") {
			item1_icon.sprite = icon_heart;
		}else {
			item1_icon.sprite = icon_video;
		}
		item1_title.text = title1;
		item1_description.text = description1;
		item1_button.text = button1;


		if (icon2 == "download") {
			item2_icon.sprite = icon_download;
		} else if (icon2 == "follow") {
			item2_icon.sprite = icon_follow;
		} else if (icon2 == "heart") {
			item2_icon.sprite = icon_heart;
		}else {
			item2_icon.sprite = icon_video;
		}
		item2_title.text = title2;
		item2_description.text = description2;
		item2_button.text = button2;
	}
	public void Item1Click(){
		// Items whose url is not "unityads" open it and pay at once; the others keep their amount
		// for VideoRewarded and play the video.
		if (url1 != "unityads") {
			Application.OpenURL (url1);
			SaveController.SavePoints (coins1);
			ShowAwardedDialog ();
		} else {
			coins = coins1;
			CytarenSdk.ShowVideoAd (VideoRewarded);
		}
	}
	public void Item2Click(){
		if (url2 != "unityads") {
			Application.OpenURL (url2);
			SaveController.SavePoints (coins2);
			ShowAwardedDialog ();
		} else {
			coins = coins2;
			CytarenSdk.ShowVideoAd (VideoRewarded);
		}
	}
	public void VideoRewarded(){
		SaveController.SavePoints (coins);
		ShowAwardedDialog ();
		// Clearing the amount means a repeated reward callback with no new click pays nothing.
		coins = 0;
	}
	#endregion

	public void PlayVideo()
    {
        // Unlike the gift items, this path pays a fixed 100 points.
        CytarenSdk.ShowVideoAd(SuccessPlay);
    }
    void SuccessPlay()
    {
        SaveController.SavePoints(100);
    }
}
