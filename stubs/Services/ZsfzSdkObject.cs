// Stand-in for the ad SDK bridge: the calls the game makes to it are only written to the log; no ads are shown.
using UnityEngine;

/// <summary>
/// The ad SDK bridge used by the menu, pause and result screens.
/// </summary>
public static class ZsfzSdkObject
{
    /// <summary>
    /// The SDK's ad setting; "0" means ads are off, which is always so here.
    /// </summary>
    public static string GGInt
    {
        get
        {
            Debug.Log("ZsfzSdkObject: GGInt asked, answering \"0\" (ads off).");
            return "0";
        }
    }

    public static void AllGGTimeChaPin()
    {
        Debug.Log("ZsfzSdkObject: AllGGTimeChaPin asked (timed interstitial); none is shown.");
    }
}
