using System;
using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Creates one bottom banner when the scene starts and loads it. The handlers below only log the
/// ad's lifecycle events.
/// </summary>
public class GoogleMobileAdsManager : MonoBehaviour
{
    private BannerView bannerView;


    private void Start()
    {
        string appID = "ca-app-pub-XXXXXXXXXXXXXXXX~YYYYYYYYYY";

        // Runs before RequestBanner, so the SDK is initialized before the first banner is built
        // and loaded.
        MobileAds.Initialize(appID);

        RequestBanner();
    }

    /// <summary>
    /// The field keeps the latest banner view. Each call builds a new view and overwrites it.
    /// </summary>
    private void RequestBanner()
    {
        string adUnitId = "ca-app-pub-3940256099942544/6300978111";

        // Create a smart banner at the bottom of the screen.
        this.bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        // Called when an ad request has successfully loaded.
        this.bannerView.OnAdLoaded += this.HandleOnAdLoaded;
        // Called when an ad request failed to load.
        this.bannerView.OnAdFailedToLoad += this.HandleOnAdFailedToLoad;
        // Called when an ad is clicked.
        this.bannerView.OnAdOpening += this.HandleOnAdOpened;
        // Called when the user returned from the app after an ad click.
        this.bannerView.OnAdClosed += this.HandleOnAdClosed;
        // Called when the ad click caused the user to leave the application.
        this.bannerView.OnAdLeavingApplication += this.HandleOnAdLeftApplication;

        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();

        // Load the banner with the request.
        this.bannerView.LoadAd(request);
    }

    /// <summary>
    /// These handlers only print to the Unity console. None of them changes game or UI state.
    /// </summary>
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        print("HandleAdLoaded event received");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        print("HandleAdClosed event received");
    }

    public void HandleOnAdLeftApplication(object sender, EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }
}
