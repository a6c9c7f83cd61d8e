/*
 * Chooses between AdMob and Unity Ads for interstitials and rewarded videos, and drives AdMob
 * banners. It honours a stored ads-free flag, enforces a 120 s gap between shows, and reports each
 * start to analytics. PostResolved must run first: it reads the flag, sets the static content
 * rating, builds both providers, and derives short ids for analytics. AdMob is used until its fail
 * counter reaches the limit; after that Unity Ads is used if it reports ready. The id getters
 * return the Android fields.
 */
using System;
using Brarorix.Concept.Global.Analytics;
using Brarorix.Concept.Global.MainThread;
using Brarorix.Concept.Global.Preference;
using Brarorix.Injectro.Core;
using UnityEngine;

namespace Brarorix.Concept.Global.Ads
{
	[Singleton]
	[PostResolveDependency(typeof(IPreferenceManager), typeof(IAnalyticsManager))]
    public class AdsManager : MonoBehaviour, IPostResolved, IAdsManager
	{
		[Inject] private IPreferenceManager preferenceManager;
		[Inject] private IMainThreadExecutor mainThreadExecutor;
		[Inject] private IAnalyticsManager analyticsManager;

		[Header("Android")]
		[SerializeField] private string unityAppIdAndroid;
		[Space]
		[SerializeField] private string addMobAppIdAndroid;
		[Space]
		[SerializeField] private string addMobBannerIdAndroid;
		[SerializeField] private string addMobInterstitialIdAndroid;
		[SerializeField] private string addMobRewardedIdAndroid;

		[Space]
		[Header("iOS")]
		[SerializeField] private string unityAppIdIos;
		[Space]
		[SerializeField] private string addMobAppIdIos;
		[Space]
		[SerializeField] private string addMobBannerIdIos;
		[SerializeField] private string addMobInterstitialIdIos;
		[SerializeField] private string addMobRewardedIdIos;

		[SerializeField] private AbstractAdMob.MaxAdContentRating maxAdContentRating;

		[Space]
		[SerializeField] private string unityAdsRewardedZone;

		private AdMob adMob;
		private UnityAds unityAds;

		private bool isNoAds;
		private bool isTagForChildDirectedTreatment;

		private bool bannerToggled;
		private bool admobBannerIsSuccess;

		public const float InterstitialShowMinTime = 120;

		public const float RewardShowMinTime = 120;

		private float interstitialLastTime;
		private float rewardLastTime;

		private bool admobRewardedIsOk;

		private string adMobRWAnalyticId;
		private string adMobFSAnalyticId;
		private string unityAnalyticId;

		public void PostResolved()
		{
			// Same preference key that MakeAdsFree writes.
			isNoAds = preferenceManager.LoadValue("IsAdsFree", false);

			AbstractAdMob.SetMaxAdContentRating(this.maxAdContentRating);

			adMob = new AdMob(GetAddMobAppId(), GetAddMobBannerId(), GetAddMobInterstitialId(), GetAddMobRewardedId());
			unityAds = new UnityAds(GetUnityAppId(), unityAdsRewardedZone);

			if (isNoAds)
			{
				// A user restored as ads-free is reported as a paying user on every start-up,
				// through the reliable path.
				analyticsManager.SendEventReliable(AnalyticsEventType.PayingUser);
			}

			adMobRWAnalyticId = makeIdForAnalytic(GetAddMobRewardedId());
			adMobFSAnalyticId = makeIdForAnalytic(GetAddMobInterstitialId());
			unityAnalyticId = makeIdForAnalytic(GetUnityAppId());
		}

		public void ToggleBanner(bool show)
		{
			// A repeated request returns at once. The state is recorded before the call and rolled
			// back on an exception, so the same request can retry.
			if (show == bannerToggled)
			{
				return;
			}

			bannerToggled = show;

			try
			{
				// When ads-free the banner is hidden even if showing was asked for, though
				// bannerToggled still records the request.
				if (isNoAds)
				{
					adMob.ToggleBanner(false);
				}
				else
				{
					adMob.ToggleBanner(show);
				}
			}
			catch (Exception exception)
			{
				bannerToggled = !show;
				Debug.LogException(exception);
			}
		}

		public void ShowInterstitial()
		{
			if (isNoAds)
			{
				return;
			}

			if (!IsInterstitialTimeOk())
			{
				return;
			}

			try
			{
				// The time is stamped before the show. A failed attempt, or a Unity fallback that
				// is not ready, therefore still starts the 120 s wait.
				interstitialLastTime = Time.time;

				if (!adMob.IsInterstitialFailed())
				{
					adMob.ShowInterstitial();
					analyticsManager.SendEvent(AnalyticsEventType.AdsFSStart, adMobFSAnalyticId);
				}
				else
				{
					// If AdMob has failed and Unity is not ready, nothing is shown and no event is
					// sent.
					if (unityAds.IsInterstitialReady())
					{
						unityAds.ShowInterstitial();
						analyticsManager.SendEvent(AnalyticsEventType.AdsFSStart, unityAnalyticId);
					}
				}
			}
			catch (Exception exception)
			{
				Debug.LogException(exception);
			}
		}

		public bool IsInterstitialReady()
		{
			if (isNoAds)
			{
				return false;
			}

			if(!IsInterstitialTimeOk())
			{
				return false;
			}

			if (!adMob.IsInterstitialFailed())
			{
				return adMob.IsInterstitialReady();
			}

			return unityAds.IsInterstitialReady();
		}

		public void RunRewardAds(Action<AdsResult> callback)
		{
			// No ads-free check here. A call made too soon gets Failed through the callback
			// immediately.
			if (!IsRewardTimeOk())
			{
				callback(AdsResult.Failed);
				return;
			}

			// The time is stamped before the provider is chosen, so a Failed outcome also starts
			// the 120 s wait.
			rewardLastTime = Time.time;
			try
			{
				if (!adMob.IsRewardFailed())
				{
					analyticsManager.SendEvent(AnalyticsEventType.AdsRWStart, adMobRWAnalyticId);
					// The callback is handed on, and AdMobRewardVideo stores it until a result
					// arrives.
					adMob.RunReward(callback);
				}
				else
				{
					if (unityAds.IsRewardReady())
					{
						analyticsManager.SendEvent(AnalyticsEventType.AdsRWStart, unityAnalyticId);
						unityAds.RunRewardAds(callback);
					}
					else
					{
						callback(AdsResult.Failed);
					}
				}
			}
			catch (Exception exception)
			{
				// A start that throws shows no ad, so the callback is told it failed.
				callback(AdsResult.Failed);
			}
		}

		/// <summary>
		/// Reports ready without checking the timer or providers. RunRewardAds makes those checks
		/// and answers Failed through the callback.
		/// </summary>
		public bool IsRewardReady()
		{
			return true;
		}

		/// <summary>
		/// Repeat calls do nothing. The saved flag is what PostResolved reads on the next start-up.
		/// </summary>
		public void MakeAdsFree()
		{
			if (isNoAds)
			{
				return;
			}

			isNoAds = true;
			preferenceManager.SaveValue("IsAdsFree", isNoAds);
		}

		private string makeIdForAnalytic(string baseId)
		{
			// Keeps the last four characters, e.g. "abc123456" gives "3456". Ids shorter than four
			// characters are kept whole.
			return baseId.Substring(Mathf.Max(0, baseId.Length - 4)); 
		}
		
		private bool IsInterstitialTimeOk()
		{
			// Both timestamps start at 0, so nothing passes until Time.time exceeds 120. A show
			// stamped at 130 blocks the next one until after 250.
			return Time.time - interstitialLastTime > InterstitialShowMinTime;
		}

		private bool IsRewardTimeOk()
		{
			return Time.time - rewardLastTime > RewardShowMinTime;
		}

		/// <summary>
		/// Returns the Android value regardless of platform, as do the other id getters.
		/// </summary>
		private string GetAddMobAppId()
		{
			return addMobAppIdAndroid;
		}

		private string GetAddMobBannerId()
		{
			return addMobBannerIdAndroid;
		}

		private string GetAddMobInterstitialId()
		{
			return addMobInterstitialIdAndroid;
		}

		private string GetAddMobRewardedId()
		{
			return addMobRewardedIdAndroid;
		}

		private string GetUnityAppId()
		{
			return unityAppIdAndroid;
		}
	}
}
