// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api), not the plugin itself: a plain
// stand-in that lets the game's code run; ads load and show nothing, and it logs.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        readonly string adUnitId;

#pragma warning disable CS0067 // only OnAdLoaded is ever raised: nothing fails, opens or closes
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("Ads: banner " + adUnitId + " loaded");
            // OnAdLoaded fires at once, inside LoadAd and before it returns, while the real plugin
            // raises it later, once its network request has come back.
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public void Show() { Debug.Log("Ads: banner " + adUnitId + " shown (nothing drawn)"); }
        public void Destroy() { }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { Debug.Log("Ads: interstitial " + adUnitId + " loaded"); }
        public void Show() { Debug.Log("Ads: interstitial " + adUnitId + " shown (nothing drawn)"); }
    }
}
