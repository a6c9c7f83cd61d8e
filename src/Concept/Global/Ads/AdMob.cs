/*
 * Bundles the banner, interstitial and rewarded-video wrappers, each built from its own unit id,
 * and forwards every call to the matching wrapper.
 */
using System;

namespace Brarorix.Concept.Global.Ads
{
	internal class AdMob
	{
		private readonly AdMobBanner adMobBanner;
		private readonly AdMobInterstitial adMobInterstitial;
		private readonly AdMobRewardVideo adMobRewardVideo;

		public AdMob(string addMobAppId, string bannerId, string interstitialId, string rewardId)
		{
			// The interstitial and reward constructors call LoadNew, so building them starts their
			// loading.
			adMobBanner = new AdMobBanner(bannerId);
			adMobInterstitial = new AdMobInterstitial(interstitialId);
			adMobRewardVideo = new AdMobRewardVideo(rewardId);
		}

		public void ToggleBanner(bool show)
		{
			adMobBanner.Toggle(show);
		}

		public bool IsInterstitialFailed()
		{
			return adMobInterstitial.IsFailed();
		}

		public void ShowInterstitial()
		{
			adMobInterstitial.Show();
		}

		public bool IsInterstitialReady()
		{
			return adMobInterstitial.IsReady();
		}

		public bool IsRewardFailed()
		{
			return adMobRewardVideo.IsFailed();
		}

		public bool IsRewardReady()
		{
			return adMobRewardVideo.IsReady();
		}

		public void RunReward(Action<AdsResult> callback)
		{
			adMobRewardVideo.Run(callback);
		}

		public void RequestReward()
		{
			adMobRewardVideo.Request();
		}
	}
}
