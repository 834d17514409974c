// Stand-in for the Google Mobile Ads (AdMob) plugin: a banner that "loads" (OnAdLoaded; OnAdFailedToLoad
// when offline) and keeps whether it is shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// LoadAd raises OnAdLoaded, or OnAdFailedToLoad when offline, inside the call itself, unlike
    /// the real SDK, which answers later after a network request.
    /// </summary>
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public AdSize(int width, int height) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }

            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public bool visible = true;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
            else
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show() { visible = true; }

        public void Hide() { visible = false; }
    }
}
