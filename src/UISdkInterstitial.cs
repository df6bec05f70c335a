/*
 * Runs a three-page promotion popup that slides sideways on a nine-second cycle. OnEnable rolls
 * three random review counts and starts Init, which fills the page images from MoreGames and
 * places the content at x = 892 on page 0. Each frame, UpdateScroll moves the content, sets the
 * dot colors and the static _index, and then shows that page's icon, title and review count. The
 * click handlers open the MoreGames link for the current _index.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UISdkInterstitial : MonoBehaviour
{

	[HideInInspector]
	public GameObject thisGame;
	[HideInInspector]
	public GameObject[] sprites; //大图
	[HideInInspector]
	public GameObject[] dots; //小点
	[HideInInspector]
	public GameObject iconObj; //icon

	[HideInInspector]
	public GameObject btnDownload;
	[HideInInspector]
	public GameObject btnClose;
	[HideInInspector]
	public GameObject lable_gameName;
	[HideInInspector]
	public GameObject lable_pinglunNum;

	[HideInInspector]
	public bool isQuit;

	private float timer;

	[HideInInspector]
	public GameObject[] bigPic; //	大图物体
	[HideInInspector]
	public string[] bigURL;    //	跳转地址

	/// 界面的移动参数
	public Transform content;
	public float distance;
	private Vector3 contentVec;
	public float time;
	float bounceFri = 3000;

	//小点颜色参数
	public Image dot1;
	public Image dot2;
	public Image dot3;
	string[] pinglunNum = new string[3];
	private static UISdkInterstitial _instance = null;
	public static UISdkInterstitial Instance
	{
		get
		{
			return _instance;
		}
	}

	// Use this for initialization
	void Start()
	{
		// Instance stays null until Start runs, so callers that read it earlier get null.
		_instance = this;
		InvokeRepeating("UpdateCurBanner", 2f, 2f);
		InvokeRepeating("CheckDot", 0f, 0.5f);
	}


	// Update is called once per frame
	void Update()
	{
		UpdateScroll();
	}

	/// <summary>
	/// 刷新滚动图
	/// </summary>
	void UpdateCurBanner()
	{
	}
	void OnEnable()
	{
		time = 0;

		// There are three entries, one per page, which matches the 0..2 range of _index read in
		// UpdateCurGamePage.
		for (int i = 0; i < 3; i++)
		{
			pinglunNum[i] = GetPinglunNum();
		}

		StartCoroutine(Init());
	}

	/// <summary>
	/// Resetting the shared index and timer makes the next enable start again from page 0.
	/// </summary>
	void OnDisable()
	{
		//初始化下标
		_index = 0;
		time = 0;
	}

	public void UpdateScroll()
	{
		// The 3/6/9 s phases follow Time.timeScale, but the slide uses unscaled time, so its speed
		// does not.
		time += Time.deltaTime;
		// From 3 s the content slides from 892 to 0 at 3000 units/s, which takes about 0.3 s, for
		// page 1. The distance > 0 guard stops this block once it reaches 0.
		if (time > 3 && distance > 0)
		{
			distance -= Time.unscaledDeltaTime * bounceFri;
			if (distance < 0)
			{
				distance = 0;
			}
			dot1.color = Color.white;
			dot2.color = Color.gray;
			dot3.color = Color.white;
			_index = 1;
		}
		// From 6 to 9 s the content slides on to the clamp at -892 for page 2. Past 9 s it snaps
		// back to 892 on page 0.
		if (time > 6 && time < 9)
		{
			distance -= Time.unscaledDeltaTime * bounceFri;
			if (distance < -892)
			{
				distance = -892;
			}
			dot1.color = Color.white;
			dot2.color = Color.white;
			dot3.color = Color.gray;
			_index = 2;
		}

		if (time > 9)
		{
			distance = 892;
			dot3.color = Color.white;
			dot2.color = Color.white;
			dot1.color = Color.gray;
			time = 0;
			_index = 0;
		}

		contentVec = new Vector3(distance, 0, 0);
		content.localPosition = contentVec;
		UpdateCurGamePage();
	}

	private IEnumerator Init()
	{
		yield return new WaitForSeconds(0.1f);

		// MoreGames.Instance.big_sprite must hold at least as many textures as pop_image.
		for (int i = 0; i < pop_image.Length; i++)
		{
			pop_image [i].texture = MoreGames.Instance.big_sprite [i];

		}

		//初始化下标
		distance = 892;
		_index = 0;
		contentVec = new Vector3(distance, 0, 0);
		content.localPosition = contentVec;
		dot1.color = Color.gray;
		dot2.color = Color.white;
		dot3.color = Color.white;
	}

	private void UpdateCurGamePage()
	{
		pop_icon.texture = MoreGames.Instance.GetBannerIconTexture(_index);
		pop_name.text = MoreGames.Instance.GetBannerTitle(_index);
		pop_pinglun.text = pinglunNum[_index];
	}

	/// <summary>
	/// 获得评论数
	/// </summary>
	/// <returns>The pinglun number.</returns>
	private string GetPinglunNum()
	{
		// 3456 gives "(3,456)"; the remainder is padded to three digits, so 3045 gives "(3,045)".
		int _num1 = Random.Range(1000, 5000);
		int _num2 = _num1 / 1000;
		int _num3 = _num1 % 1000;
		string retStr = "(" + _num2 + "," + _num3.ToString("D3") + ")";
		return retStr;

	}

	//小点颜色切换
	private void CheckDot()
	{
	}

	public RawImage[] pop_image;
	public RawImage pop_icon;
	public Text pop_name;
	public Text pop_pinglun;

	/// <summary>
	/// _index is static, so every instance shares it, and it persists until OnDisable resets it.
	/// </summary>
	public static int _index = 0;
	public void OpenBigURL()
	{
		MoreGames.Instance.ClickSpecialUrl(_index);
	}

	void OpenCurBannerUrl(GameObject _obj)
	{
		MoreGames.Instance.ClickSpecialUrl(_index);
	}
	public void QuitGame_BtnNo()
	{
		this.gameObject.SetActive(false);
	}

	public void QuitGame_BtnYes()
	{
		Application.Quit();
	}

	public void QuitGame_BtnMoreGame()
	{
		CytarenSdk.Instance.OpenMoreGame();
	}

	public void OnBtnCloseClick(GameObject _obj)
	{
		this.gameObject.SetActive(false);
	}

	public void OnDownloadClick()
	{
		MoreGames.Instance.ClickSpecialUrl(_index);
	}

}
