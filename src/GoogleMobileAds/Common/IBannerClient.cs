using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    internal interface IBannerClient
    {
        // Raised when an ad is done loading.
        event EventHandler<EventArgs> OnAdLoaded;

        // Raised when an ad has failed to load. The <c>AdFailedToLoadEventArgs</c>
        // parameter passed when the event is raised contains the error code.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Raised when the ad is opened.
        event EventHandler<EventArgs> OnAdOpening;

        // Raised when the ad is closed.
        event EventHandler<EventArgs> OnAdClosed;

        // Raised when the ad is leaving the app.
        event EventHandler<EventArgs> OnAdLeavingApplication;

        // Creates a banner ad, specifying the unit ID, size, and screen position of the banner
        // ad.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Creates a banner ad, specifying the unit ID, size, and xy-coordinates to position the
        // banner.
        void CreateBannerView(string adUnitId, AdSize adSize, int x, int y);

        // Loads an ad into the banner ad with the given ad request.
        void LoadAd(AdRequest request);

        // Shows the banner ad on the UI.
        void ShowBannerView();

        // Hides the banner ad on the UI.
        void HideBannerView();

        // Destroys the banner ad.
        void DestroyBannerView();
    }
}
