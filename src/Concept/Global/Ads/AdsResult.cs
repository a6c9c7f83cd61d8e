namespace Brarorix.Concept.Global.Ads
{
    /// <summary>
    /// Outcome handed to the callback of a rewarded ad.
    /// </summary>
    public enum AdsResult
    {
        Failed,
        Success
    }
}
