using UnityEngine;

/// <summary>
/// The other games shown in the more-games panel and the promo popup. The arrays of each list
/// run in step: entry i of every array is game i.
/// </summary>
public class MoreGames : MonoBehaviour {
	public static MoreGames Instance;
	/// <summary>
	/// Games listed in the panel, taken from titles.
	/// </summary>
	public static int count;

	public Texture[] icons;
	public string[] titles;
	public string[] des;
	public string[] urls;

	public Texture[] banner_icons;
	public string[] banner_titles;
	public Texture[] big_sprite;
	public string[] banner_urls;

	private const string store_url = "https://play.google.com/store/apps/details?id=";

	void Awake () {
		Instance = this;
		count = titles.Length;
		// The panel lives on with the SDK that made it; the promo popup reads it in every scene.
		DontDestroyOnLoad (gameObject);
	}

	public Texture GetNormalIconTexture (int _idx) {
		return icons [_idx];
	}

	public string GetMoreGameTitle (int _idx) {
		return titles [_idx];
	}

	public string GetMoreGameDes (int _idx) {
		return des [_idx];
	}

	public void ClickUrl (int _idx) {
		Application.OpenURL (urls [_idx]);
	}

	public Texture GetBannerIconTexture (int _idx) {
		return banner_icons [_idx];
	}

	public string GetBannerTitle (int _idx) {
		return banner_titles [_idx];
	}

	public void ClickSpecialUrl (int _idx) {
		Application.OpenURL (banner_urls [_idx]);
	}

	public void CloseMoreGames () {
		gameObject.SetActive (false);
	}

	public static void RateCurApp () {
		Application.OpenURL (store_url + CytarenSdk.Instance.curGamePackage);
	}
}
