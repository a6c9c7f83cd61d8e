using System;
using Brarorix.Injectro.Core;

namespace Brarorix.Concept.Global.Ads
{
    /// <summary>
    /// Shows the banner, interstitial and rewarded ads and says whether each is ready.
    /// </summary>
    public interface IAdsManager : IBean
    {
        void ToggleBanner(bool show);
        void ShowInterstitial();
        bool IsInterstitialReady();
        void RunRewardAds(Action<AdsResult> callback);
        bool IsRewardReady();
    }
}
