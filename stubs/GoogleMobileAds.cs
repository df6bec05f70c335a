// Stand-in for the mobile ad network's SDK (GoogleMobileAds): a load makes an ad ready, a show prints it, uses it up and raises its event.
using System;
using UnityEngine;

namespace GoogleMobileAds
{
    public static class GoogleMobileAdsClientFactory
    {
        public static object BuildInterstitialClient() { return new Android.InterstitialClient(); }
        public static object BuildRewardBasedVideoAdClient() { return new Android.RewardBasedVideoAdClient(); }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class Reward : EventArgs
    {
        public string Type;
        public double Amount;
    }

    public class BannerView
    {
        private readonly Android.BannerClient client = new Android.BannerClient();

        public BannerView(string adUnitId, AdSize size, AdPosition position) { }

        public void LoadAd(AdRequest request) { client.LoadAd(request); }
        public void Show() { client.ShowBannerView(); }
        public void Hide() { client.HideBannerView(); }
    }
}

namespace GoogleMobileAds.Android
{
    public class InterstitialClient
    {
        public event EventHandler<EventArgs> OnAdClosed;
        private bool loaded;

        public void CreateInterstitialAd(string adUnitId) { }
        /// <summary>
        /// Ready at once; in the real SDK loading runs over the network and finishes later, or
        /// fails.
        /// </summary>
        public void LoadAd(Api.AdRequest request) { loaded = true; }
        public bool IsLoaded() { return loaded; }

        public void ShowInterstitial()
        {
            if (!loaded)
                return;
            loaded = false;
            Debug.Log("ad: interstitial");
            // Closed at once when shown; the real interstitial closes only when the user dismisses
            // it.
            if (OnAdClosed != null)
                OnAdClosed(this, EventArgs.Empty);
        }
    }

    public class RewardBasedVideoAdClient
    {
        public event EventHandler<Api.Reward> OnAdRewarded;
        private bool loaded;

        public void CreateRewardBasedVideoAd() { }
        public void LoadAd(Api.AdRequest request, string adUnitId) { loaded = true; }
        public bool IsLoaded() { return loaded; }

        public void ShowRewardBasedVideoAd()
        {
            if (!loaded)
                return;
            loaded = false;
            Debug.Log("ad: rewarded video");
            // Fixed reward, given at once; the real one comes only after the video is watched.
            if (OnAdRewarded != null)
                OnAdRewarded(this, new Api.Reward { Type = "reward", Amount = 1 });
        }
    }

    public class BannerClient
    {
        private bool loaded;

        public void LoadAd(Api.AdRequest request) { loaded = true; }

        public void ShowBannerView()
        {
            if (loaded)
                Debug.Log("ad: banner shown");
        }

        public void HideBannerView()
        {
            if (loaded)
                Debug.Log("ad: banner hidden");
        }
    }
}
