using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel listing other games, filled from MoreGames.
/// </summary>
public class UISdkMoreGame : MonoBehaviour {
	/// <summary>
	/// 界面物体
	/// </summary>
	public GameObject thisGame;

	public GameObject secondGame;
	/// <summary>
	/// Banner图片
	/// </summary>
	public GameObject[] banners;
	/// <summary>
	/// 小点图标
	/// </summary>
	public GameObject[] dots;

	/// <summary>
	/// 系列icon的所有图标包括灰色
	/// </summary>
	public GameObject[] allIconObj;
	/// <summary>
	/// 全局变量，倒计时
	/// </summary>
	private float timer;

	private int _index;

	/// <summary>
	/// 界面初始化
	/// </summary>
	void InitUI()
	{
		InitPage ();
	}

	private void InitPage(){
		int _count = MoreGames.count;
		for (int i = 0; i < allIconObj.Length; i++) {
			// Slots beyond MoreGames.count are hidden. Filled slots need children named Icon,
			// Title and Des.
			if (i < _count) {
				GameObject _obj = allIconObj [i];
				_obj.transform.Find ("Icon").GetComponent<RawImage> ().texture = MoreGames.Instance.GetNormalIconTexture (i);
				_obj.transform.Find ("Title").GetComponent<Text> ().text = MoreGames.Instance.GetMoreGameTitle (i);
				_obj.transform.Find ("Des").GetComponent<Text> ().text = MoreGames.Instance.GetMoreGameDes (i);

			} else {
				allIconObj [i].SetActive (false);
			}
		}
	}

	// Use this for initialization
	void Start () {
		InvokeRepeating ("UpdateBanner", 2f, 2f);
		InvokeRepeating ("CheckDot", 0f, 0.5f);
		InitUI ();
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// 点击小图标跳转更多游戏相应的URL
	/// </summary>
	public void ClickIconURL(GameObject _obj)
	{
		// The object name after its first four characters must be an integer, so "game12" gives
		// 12. Anything else makes int.Parse throw.
		int _idx=int.Parse(_obj.name.Substring(4));
		MoreGames.Instance.ClickUrl (_idx);
	}


	/// <summary>
	/// Banner图动态展示
	/// </summary>
	private void UpdateBanner()
	{
		banners [_index].SetActive (false);
		_index = (_index + 1) % banners.Length;
		banners [_index].SetActive (true);
	}

	/// <summary>
	/// 小图片动态展示
	/// </summary>
	private void CheckDot()
	{
		for (int i = 0; i < dots.Length; i++) {
			dots [i].SetActive (i == _index);
		}
	}


	/// <summary>
	/// 点击大图片的URL地址
	/// </summary>
	/// <param name="obj">Object.</param>
	private void ClickBannerURL(GameObject obj)
	{
		// Same rule, but after the first six characters of the name.
		int _index=int.Parse(obj.name.Substring(6));
		MoreGames.Instance.ClickSpecialUrl (_index);
	}

	/// <summary>
	/// 关闭界面
	/// </summary>
	public void OnBtnCloseClick()
	{
		MoreGames.Instance.CloseMoreGames ();
	}
}
