// Enumeration for the different Native Ad Types.
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Custom templates are the only native ad type defined here.
    /// </summary>
    public enum NativeAdType
    {
        CustomTemplate,
    };
}
