/*
 * Ad loader contract: LoadAd starts a request; results arrive via the failure or
 * custom-template-loaded event.
 */
using System;

using GoogleMobileAds.Api;


namespace GoogleMobileAds.Common
{
    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
