/*
 * Counts ad failures. IsFailed turns true once three accumulate and stays true until
 * ResetFailCount.
 */
namespace Brarorix.Concept.Global.Ads
{
	internal class AbstractAds
	{
		public const int MaxFail = 3;
		private int failCount;

		protected void IncreaseFailCount()
		{
			failCount++;
		}

		protected void ResetFailCount()
		{
			failCount = 0;
		}

		public bool IsFailed()
		{
			return failCount >= MaxFail;
		}
	}
}
