/*
 * Adds a maximum ad content rating to the fail counter, kept in a static field shared by every
 * AdMob ad object.
 */
namespace Brarorix.Concept.Global.Ads
{
	internal class AbstractAdMob : AbstractAds
	{
		public enum MaxAdContentRating
		{
			None,
			G,
			PG,
			T,
			MA
		}

		private const string MaxAdContentRatingName = "max_ad_content_rating";

		private static MaxAdContentRating maxAdContentRating;
		
		public static void SetMaxAdContentRating(MaxAdContentRating value)
		{
			maxAdContentRating = value;
		}
	}
}
