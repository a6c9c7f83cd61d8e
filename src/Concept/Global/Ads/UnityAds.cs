/*
 * Unity Ads fallback provider with the fail counter from AbstractAds. Both ready checks return
 * false, so AdsManager always takes its not-ready branches.
 */
using System;

namespace Brarorix.Concept.Global.Ads
{
	internal class UnityAds : AbstractAds
	{
		private string unityAdsRewardedZone;

		public UnityAds(string id, string unityAdsRewardedZone)
		{
		}

		public void ShowInterstitial(Action<AdsResult> callback = null)
		{
		}

		public bool IsInterstitialReady()
		{
			return false;
		}

		public void RunRewardAds(Action<AdsResult> callback = null)
		{
		}

		public bool IsRewardReady()
		{
			return false;
		}
	}
}
