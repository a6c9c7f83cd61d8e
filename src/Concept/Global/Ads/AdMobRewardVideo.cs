/*
 * Rewarded-video wrapper. It keeps the callback given to Run until RewardCallbackRezult passes it
 * a result.
 */
using System;

namespace Brarorix.Concept.Global.Ads
{
	internal class AdMobRewardVideo : AbstractAdMob
	{
		private readonly string id;
		private Action<AdsResult> rewardedCallback;

		public AdMobRewardVideo(string id)
		{
			this.id = id;
			LoadNew();
		}

		public void Run(Action<AdsResult> callback = null)
		{
			// A later Run replaces any callback still pending.
			rewardedCallback = callback;
		}

		public bool IsReady()
		{
			return false;
		}

		public void Request()
		{
		}

		private void LoadNew()
		{
			Request();
		}

		private void RewardCallbackRezult(AdsResult result)
		{
			if (rewardedCallback != null)
			{
				rewardedCallback(result);
			}

			// Cleared so that a later result cannot reach the same caller twice.
			rewardedCallback = null;
		}
	}
}
