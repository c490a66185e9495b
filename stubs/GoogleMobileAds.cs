// Stand-in for the Google Mobile Ads plugin (GoogleMobileAds.Api): a plain ads service with no
// network. A loaded ad, when shown, is watched to its end at once. Written from src/'s calls and
// shared/standin.md.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }

    public class InterstitialAd
    {
        private bool m_Loaded;

        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            m_Loaded = true;
        }

        public bool IsLoaded() => m_Loaded;

        public void Show()
        {
            if (m_Loaded)
            {
                m_Loaded = false;
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            m_Loaded = false;
        }
    }

    public class RewardBasedVideoAd
    {
        private bool m_Loaded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// Loading succeeds at once here, so OnAdFailedToLoad is never raised, and Show rewards
        /// immediately. The real plugin loads over the network and rewards only after the video is
        /// watched.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            m_Loaded = true;
        }

        public bool IsLoaded() => m_Loaded;

        public void Show()
        {
            if (m_Loaded)
            {
                m_Loaded = false;
                OnAdRewarded?.Invoke(this, new Reward());
            }
        }
    }
}
