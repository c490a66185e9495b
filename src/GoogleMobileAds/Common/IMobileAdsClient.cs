/*
 * Platform hook that initializes the ads runtime with an app ID.
 */
namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        void Initialize(string appId);
    }
}
