using System;
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    internal interface IAdLoaderClient
    {
        // Raised when an ad is done loading. The <c>CustomNativeEventArgs</c> parameter passed
        // when the event is raised contains the ad.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Raised when an ad has failed to load. The <c>AdFailedToLoadEventArgs</c> parameter
        // passed when the event is raised contains the error code.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Loads an ad with the given ad request.
        void LoadAd(AdRequest request);
    }
}
