/*
 * Interstitial wrapper for one unit id. Its constructor calls LoadNew straight away.
 */
namespace Brarorix.Concept.Global.Ads
{
	internal class AdMobInterstitial : AbstractAdMob
	{
		private readonly string id;

		public AdMobInterstitial(string id)
		{
			this.id = id;

			LoadNew();
		}

		public void Show()
		{
		}

		public bool IsReady()
		{
			return false;
		}

		private void LoadNew()
		{
		}
	}
}
