using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Advertisements;

/// <summary>
/// Singleton that wraps Unity Ads and AdMob, video cooldown, purchase callbacks and store links.
/// Most ad state is static, so it is shared by every instance and survives scene loads.
/// </summary>
public class CytarenSdk : MonoBehaviour
{
	private AndroidJavaObject currentActivity;

	public const int POS_TOP = 0;
	public const int POS_BTOM = 1;
	public const int TYPE_BIG = 0;
	public const int TYPE_SMALL = 1;
	private const int AD_DURATION = 120;
	private const string pre_url = "https://play.google.com/store/apps/developer?id=";
	private AndroidJavaClass jc;
	private AndroidJavaObject mActivity;
	private bool isFirst;
	public GameObject moregameObj;
	public string intouchAppId = string.Empty;
	public string intouchAppKey= string.Empty;
	public string UCAppId;
	public string UCAppName;
	public string curGamePackage = string.Empty;

	public List<string> iapItemIntegrateId = null;                          //接入列表。不同渠道。都获取这个列表中sdk计费点
	public List<string> intouchIapItemOriginId = null;                      //服务器返回的product_Id，用于支付时与返回值比较
	public List<string> iapItemOriginId = null;                             //游戏中设定的商品名
	private static int curCoin = 0;
	private static int pause_index = 0;
	private static int resume_index = 0;
	private static bool homeAd = false;
	private static bool handAd = false;

	//==================admob begin=========================
	private string adBannerId = "YOUR_ADMOB_BANNER_ID";
	private string adUnitId = "YOUR_ADMOB_INTERSTITIAL_ID";
	private static string admobVideoId = "YOUR_ADMOB_REWARDED_VIDEO_ID";

	private static GoogleMobileAds.Android.InterstitialClient interstitialAd;
	private static GoogleMobileAds.Android.BannerClient bannerAd;

	private static GoogleMobileAds.Android.RewardBasedVideoAdClient videoAd;
	private static GoogleMobileAds.Api.BannerView bannerView;
	public static event Action<string> PaySuccess;
	public static event Action VideoComplete;
	private static Action admobVideoComplete;
	//==================admob end=========================

	//==================unity ad begin====================
	private float curTime;   //检查广告倒计时
	public static bool IsInitSuc = false;
	public string uMengKey;

	public static bool IsAdInitDone = false;  //防止重复发送初始化广告
	//===================unity ad end======================

	private GameObject curMoreGameObj = null;

	private void InitMoreGame () {
		if (moregameObj != null) {
			curMoreGameObj = Instantiate (moregameObj);
		}
	}

	private string dev_name = "Sample+Studio";

	public void RateApp () {
		MoreGames.RateCurApp ();
	}

	public void OpenMoreGame () {
		Application.OpenURL (pre_url + dev_name);
	}

	public void CloseMoreGame () {
	}

	public void OnQuitGame () {
		QuitGameNormal.Instance.ShowUI ();
	}

	public void CloseQuitGame () {
	}

	/// <summary>
	/// IsAdInitDone is static, so pay and ad setup run once per process. InitMoreGame runs on every
	/// call and instantiates another copy each time.
	/// </summary>
	public void OnInit () {
		if (!IsAdInitDone) {
			IsAdInitDone = true;
			InitPay ();
			InitVideoAd ();
			InitAd ();
		}
		InitMoreGame ();
	}

	void Awake () {
		// Fixed object name, so anything that finds this object by name keeps working after scene
		// loads.
		name = "CytarenSdk";
		// Only the first instance stays. Later copies destroy themselves, so the static ad state
		// is never built twice.
		if (_instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
	}

	private void InitPay () {
		Debug.Log ("Start InitSDK!");
		if (Application.platform == RuntimePlatform.Android) {
			currentActivity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject> ("currentActivity");
		}
	}

	public void InitPaySucess () {
		IsInitSuc = true;
	}

	/// <summary>
	/// Requires at least one PaySuccess subscriber. Raising an event with no handlers throws.
	/// </summary>
	public void OnPaySuccess (string _id) {
		PaySuccess (_id);
	}

	/// <summary>
	/// Expects "productId;orderId". For "coin100;A7" it raises PaySuccess("coin100") and then
	/// deletes order "A7". Input with fewer than two parts is ignored, and parts after the second
	/// are ignored.
	/// </summary>
	public void PaySuccessInTouch (string _goods_id) {
		string[] arr = _goods_id.Split(new char[] { ';' });
		if (arr == null)
			return;
		if (arr.Length < 2)
			return;
		PaySuccess (arr [0]);

		DeleteOrderId (arr [1]);
	}

	/// <summary>
	/// Linear search. On duplicate names the first index wins, and it returns -1 when the name is
	/// absent.
	/// </summary>
	public int GetItemIdx (string _itemName) {
		for (int i = 0; i < iapItemOriginId.Count; i++) {
			if (_itemName.Equals (iapItemOriginId [i])) {
				return i;
			}
		}
		return -1;
	}
	public string GetIteamName (int _idx) {
		// An out-of-range index gives an empty string, not an exception.
		if (_idx < 0 || _idx >= iapItemOriginId.Count) {
			return string.Empty;
		}
		return iapItemOriginId [_idx];
	}

	/// <summary>
	/// Does nothing while currentActivity is null.
	/// </summary>
	public void DeleteOrderId (string _orderId) {
		if (currentActivity != null) {
			currentActivity.CallStatic ("deleteOrderId", _orderId);
		}
	}

	/// <summary>
	/// 根据服务器的索引支付
	/// </summary>
	/// <param name="_idx">Index.</param>
	public void PayFor (int _idx)
	{
		string _pId = string.Empty;
		// An out-of-range index is ignored silently, so no purchase starts.
		if (_idx < 0 || _idx >= iapItemOriginId.Count) {
			return;
		}

		_pId = iapItemOriginId [_idx];
		PayFor (_pId);

	}
	//根据sdk的id支付 某些渠道会采用
	public void PayFor (string _pId)
	{
		if (currentActivity != null) {
			currentActivity.CallStatic ("pay", _pId);
		}
	}

	public void ReleaseSdk () {
		Debug.Log ("OnDestroy!");
	}

	#region Ad callback
	private void InitAd () {
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}
		CreateInterstitialAd();
		CreateBannerAd();
	}

	private static bool IsVideoReady() {
		// The Unity Ads "rewardedVideo" placement is checked before AdMob, so Unity Ads wins when
		// both networks are ready.
		if (IsReady ("rewardedVideo")) {
			return true;
		}
		if (videoAd != null && videoAd.IsLoaded ()) {
			return true;
		}
		return false;
	}


	/// <summary>
	/// 显示插屏，视频
	/// </summary>
	public void ShowInterstitialAndVideoAd () {

		if (IsVideoReady ()) {
			PlayVideo ();
		} else {
			// Falls back to an interstitial only when neither network has a video ready.
			ShowInterstitial ();
		}
	}

	/// <summary>
	/// 显示插屏
	/// </summary>
	public void ShowInterstitial () {
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}

		ShowAdmobInterstitialAd();
		// Records the time of the request even when no interstitial was loaded and only a load
		// started.
		curTime = Time.time;
	}
	/// <summary>
	/// 关闭广告
	/// </summary>
	public void CloseBanner () {
		HideBannerAd ();
	}
	#endregion

	public void OnExit () {
		if (currentActivity != null) {
			currentActivity.CallStatic ("OnQuit");
		}

	}

	void VideoSuc () {
		Debug.Log ("Video Suc!!!");
	}

	public void TestVideoSuc () {
		Debug.Log ("watch video suc!!");
	}


	public void ToastTextTest (string _text) {
		if (currentActivity != null) {
			currentActivity.CallStatic ("ToastText", _text);
		}
	}

	#region admob ad callback


	private static void OnRewardedVideoComplete(object sender, GoogleMobileAds.Api.Reward _reward) {
		if (admobVideoComplete != null)
			admobVideoComplete ();
	}

	private void OnAdClosed(object sender, EventArgs e){
		// Reloads after each close so the next ShowInterstitial has an ad ready.
		LoadInterstitialAd ();
	}

	#endregion
	#region admob video interface

	private static void CreateVideoAd() {
		videoAd =  (GoogleMobileAds.Android.RewardBasedVideoAdClient) GoogleMobileAds.GoogleMobileAdsClientFactory.BuildRewardBasedVideoAdClient();
		videoAd.CreateRewardBasedVideoAd ();
		// Unsubscribing first keeps exactly one handler if this runs more than once.
		videoAd.OnAdRewarded-=OnRewardedVideoComplete;
		videoAd.OnAdRewarded+=OnRewardedVideoComplete;


		LoadAdmobVideoAd ();
	}

	private static void LoadAdmobVideoAd() {
		GoogleMobileAds.Api.AdRequest.Builder builder = new GoogleMobileAds.Api.AdRequest.Builder ();
		GoogleMobileAds.Api.AdRequest adRequest = builder.Build ();
		videoAd.LoadAd (adRequest, admobVideoId);		
	}
	private static void PlayAdmobVideoAd() {
		if (videoAd.IsLoaded ()) {
			videoAd.ShowRewardBasedVideoAd ();
		} else {
			LoadAdmobVideoAd ();
		}
	}
	#endregion
	#region admob banner interface
	private void CreateBannerAd() {
		bannerView = new GoogleMobileAds.Api.BannerView (adBannerId, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom);
		GoogleMobileAds.Api.AdRequest request =  new GoogleMobileAds.Api.AdRequest.Builder().Build();
		bannerView.LoadAd (request);
	}
	public void LoadBannerAd() {
		GoogleMobileAds.Api.AdRequest.Builder builder = new GoogleMobileAds.Api.AdRequest.Builder ();
		GoogleMobileAds.Api.AdRequest adRequest = builder.Build ();
		bannerView.LoadAd (adRequest);		
	}
	public void HideBannerAd() {
		// CreateBannerAd runs from InitAd, on Android only; bannerView is null elsewhere.
		bannerView.Hide ();
	}
	public void ShowBannerAd() {
		bannerView.Show ();
	}
	#endregion
	#region admob interstitial interface
	private void CreateInterstitialAd() {
		interstitialAd =  (GoogleMobileAds.Android.InterstitialClient) GoogleMobileAds.GoogleMobileAdsClientFactory.BuildInterstitialClient();
		interstitialAd.CreateInterstitialAd (adUnitId);
		interstitialAd.OnAdClosed-=OnAdClosed;
		interstitialAd.OnAdClosed+=OnAdClosed;
		LoadInterstitialAd ();
	}
	private void LoadInterstitialAd() {

		GoogleMobileAds.Api.AdRequest.Builder builder = new GoogleMobileAds.Api.AdRequest.Builder ();
		GoogleMobileAds.Api.AdRequest adRequest = builder.Build ();
		interstitialAd.LoadAd (adRequest);		
	}
	private void ShowAdmobInterstitialAd() {

		// CreateInterstitialAd and each close load an ad; when none is ready, this starts a load.
		if (interstitialAd.IsLoaded ()) {
			interstitialAd.ShowInterstitial ();
		} else {
			LoadInterstitialAd ();
		}
	}
	#endregion


	#region unity3d ad callback
	/// <summary>
	/// Play the video.This function for the outside。
	/// </summary>
	/// <param name="_videoComplete">Video complete.</param>
	public static void PlayVideo(Action _videoComplete = null) {
		ShowVideoAd(_videoComplete);//unity ad
	}
	private string adTag() {
		string _tag = string.Empty;
		if (_tag == null || _tag.Trim().Length == 0) return "default";
		return _tag;
	}


	private static CytarenSdk _instance;
	public static CytarenSdk Instance
	{
		get
		{
			// Lazy lookup covers access before Awake has run.
			if (_instance == null)
			{

				_instance = FindObjectOfType(typeof(CytarenSdk)) as CytarenSdk;
			}
			return CytarenSdk._instance;
		}
	}
	#endregion
	private bool IsproIdLegal (string _id) {
		if (iapItemIntegrateId.Contains (_id)) {
			return true;
		}
		return false;

	}

	public string GetProductId (int _idx) {
		string _id = "id is null";
		return _id;

	}

	public string GetProductInfo (string _product_id, string _price) {
		string _info = _price;
		if (currentActivity != null) {
			_info = currentActivity.CallStatic<string>("getSkuInfo", _product_id);
			if (_info == null || _info.Equals (string.Empty) || _info == string.Empty || _info.Length < 2) {
				_info = _price;
			}
		}
		return _info;
	}

	public string GetProductIdentifier (string id) {
		return id;
	}
	#region Unity Ad Api

	/// <summary>
	/// Gets a value indicating whether an ad is currently being shown.
	/// </summary>
	/// <value><c>true</c> if an ad is currently being shown; otherwise, <c>false</c>.</value>
	public static bool isShowing
	{
		get
		{
			return Advertisement.isShowing;
		}
	}

	/// <summary>
	/// Gets a value indicating whether ads on the current platform are supported.
	/// </summary>
	/// <value><c>true</c> if platform is supported; otherwise, <c>false</c>.</value>
	public static bool isSupported
	{
		get
		{
			return Advertisement.isSupported;
		}
	}

	/// <summary>
	/// Gets a value indicating whether the Ad system is initialized and ready to show ads.
	/// </summary>
	/// <value><c>true</c> if the Ad system is initialized and ready to show ads; otherwise, <c>false</c>.</value>
	public static bool isInitialized
	{
		get
		{
			return Advertisement.isInitialized;
		}
	}

	/// <summary>
	/// Determines whether an ad is ready for the specified zone.
	/// </summary>
	/// <returns><c>true</c> if an ad is ready for the specified zone; otherwise, <c>false</c>.</returns>
	public static bool IsReady()
	{
		return IsReady(null);
	}

	/// <summary>
	/// Determines whether an ad is ready for the specified zone.
	/// </summary>
	/// <returns><c>true</c> if an ad is ready for the specified zone; otherwise, <c>false</c>.</returns>
	/// <param name="zoneID">Zone identifier or <c>null</c> for the default zone.</param>
	public static bool IsReady(string zoneID)
	{
		// Use a null zone ID to select the default zone.
		if (string.IsNullOrEmpty(zoneID))
			zoneID = null;
		return Advertisement.IsReady(zoneID);
	}


	public static void ShowVideoAd( Action handleFinished ) {
		if (!IsReady ("rewardedVideo")) {
			// An empty AdMob id means only Unity Ads is used, so the player just gets a toast.
			if (admobVideoId == string.Empty) {
				showToast ("Sorry,video is not ready ,please wait !");
			} else {
				if (videoAd.IsLoaded ()) {
					PlayAdmobVideoAd ();
					// Set after the show call. The reward event arrives later, and this handler
					// stays set until the next AdMob play replaces it.
					admobVideoComplete = handleFinished;
				} else {
					LoadAdmobVideoAd ();
					showToast ("Sorry,video is not ready ,please wait !");
				}
			}
		} else {
			ShowAd ("rewardedVideo", handleFinished);
		}
	}

	private static string lastWatchVideoTime = string.Empty;
	private static string watchVideoTimeTag = "watchVideoTime";
	private static float collingDownTime = 3600f;	
	private static DateTime lastWatchDateTime;
	private static DateTime nextWatchDateTime;
	private static string debug_test = string.Empty;


	public static void SetLastWatchTime() {
		// Cooldown is 3600 s. A call at 14:00 makes the next video allowed after 15:00. The value
		// is saved in the round-trip format, which parses back under any language.
		nextWatchDateTime = DateTime.Now.AddSeconds (collingDownTime);
		PlayerPrefs.SetString (watchVideoTimeTag, nextWatchDateTime.ToString ("o"));
	}
	public static bool IsCoolingDownOver() {
		// Strictly after: at exactly nextWatchDateTime the cooldown is not over yet.
		if (DateTime.Compare (DateTime.Now, nextWatchDateTime) > 0) {
			return true;
		}
		return false;		
	}
	public static string GetCoolingDownTime () {
		// Uses only the Minutes and Seconds parts and drops hours. 30 min 5 s left gives "30:05".
		// After expiry both parts go negative.
		TimeSpan ts = (nextWatchDateTime - DateTime.Now);
		return string.Format("{0:D2}:{1:D2}" , ts.Minutes , ts.Seconds);
	}

	//unity3d video
	private string unityVideoId = "YOUR_UNITY_ADS_GAME_ID";

	public void InitVideoAd() {
		Advertisement.Initialize (unityVideoId, false);		

		// The default is now, so a first launch has no cooldown.
		nextWatchDateTime = DateTime.Parse (PlayerPrefs.GetString(watchVideoTimeTag, DateTime.Now.ToString()));
		// Runs after Unity Ads is initialized and the cooldown is restored.
		CreateVideoAd ();
	}

	#endregion


	/// <summary>
	/// Show an ad in the default zone.
	/// </summary>
	public static void ShowAd() { ShowAd(null, null, null, null, null); }

	public static void ShowAd(string zoneID) { ShowAd(zoneID, null, null, null, null);}


	public static void ShowAd(string zoneID, Action handleFinished) { ShowAd(zoneID,handleFinished,null,null,null);}


	public static void ShowAd(string zoneID, Action handleFinished, Action handleSkipped) { ShowAd(zoneID,handleFinished,handleSkipped,null,null);}


	public static void ShowAd(string zoneID, Action handleFinished, Action handleSkipped, Action handleFailed) {ShowAd(zoneID,handleFinished,handleSkipped,handleFailed,null);}

	public static void ShowAd(string zoneID, Action handleFinished, Action handleSkipped, Action handleFailed, Action onContinue)
	{
		// Use a null zone ID to select the default zone.
		if (string.IsNullOrEmpty(zoneID))
			zoneID = null;
		// Cache the ad handler.
		_handleFinished = handleFinished;
		_handleSkipped = handleSkipped;
		_handleFailed = handleFailed;
		_onContinue = onContinue;


		if (Advertisement.IsReady(zoneID))
		{
			Debug.Log("Showing ad now...");

			var options = new UnityEngine.Advertisements.ShowOptions();
			options.resultCallback = HandleShowResult;

			Advertisement.Show(zoneID, options);
		}
		else
		{
			// When the zone is not ready, no handler is called, onContinue included.
			Debug.LogWarning(string.Format("Unable to show ad. The ad placement zone {0} is not ready.", object.ReferenceEquals(zoneID,null) ? "default" : zoneID));
		}
	}

	/// This function checks the result of the ad after the player 
	/// has finished watching it. All logic is contained in delegate functions, 
	/// which are set when the ad is shown.

	private static Action _handleFinished;
	private static Action _handleSkipped;
	private static Action _handleFailed;
	private static Action _onContinue;
	private static void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			Debug.Log("The ad was successfully shown.");
			if(!object.ReferenceEquals(_handleFinished,null))
				_handleFinished();
			break;
		case ShowResult.Skipped:
			Debug.LogWarning("The ad was skipped before reaching the end.");

			if(!object.ReferenceEquals(_handleSkipped,null))
				_handleSkipped();
			break;
		case ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			if(!object.ReferenceEquals(_handleFailed,null))
				_handleFailed();
			break;
		}
		// onContinue runs after every result, including skip and failure.
		if(!object.ReferenceEquals(_onContinue,null))
			_onContinue();
	}

	/// <summary>
	/// This string should log the result of any show.
	/// </summary>
	public string logInfo
	{
		get
		{
			return _log;
		}
	}
	private string _log;

	/// <summary>
	/// Raises the GUI event.
	/// </summary>
	#region test
	void OnGUI () {
	}
	#endregion

	#region 生命周期
	void Start () {
		OnInit ();
	}

	public void TestPaySuc (string _id) {
		// Test hook: adds 100 coins per call in memory only.
		curCoin = curCoin + 100;
		showToast ("get total coin===" + curCoin);
	}


	void Update () {

	}
	#endregion
	public static void showToast (string msg) {
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}

		AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject mContext = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");

		// An Android Toast must be created on the UI thread, so the work is posted there. Duration
		// 1 is Toast.LENGTH_LONG.
		mContext.Call ("runOnUiThread", new AndroidJavaRunnable (() =>
			{
				using (AndroidJavaClass Toast = new AndroidJavaClass ("android.widget.Toast"))
				{
					AndroidJavaObject toast = Toast.CallStatic<AndroidJavaObject> ("makeText", mContext, msg,1);
					toast.Call ("show");
				}
			}));
	}
}
