// Stand-in for the Google Mobile Ads SDK, which cannot run here. There is no network: LoadAd shows
// a blank banner once MobileAds.Initialize has run, and fails to load otherwise.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        internal static bool initialized;

        public static void Initialize(string appId) { initialized = true; }
    }

    public enum AdSize { SmartBanner }

    public enum AdPosition { Bottom }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) {
            if (MobileAds.initialized) {
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            } else {
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "MobileAds.Initialize has not run" });
            }
        }
    }
}
