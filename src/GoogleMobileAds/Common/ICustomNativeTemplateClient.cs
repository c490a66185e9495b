/*
 * Access to a loaded custom template ad: named assets as text or image bytes, plus click and
 * impression reporting.
 */
using System.Collections.Generic;

using GoogleMobileAds.Api;


namespace GoogleMobileAds.Common
{
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
