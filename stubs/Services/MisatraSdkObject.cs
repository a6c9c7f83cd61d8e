// Stand-in for the ad SDK bridge: the calls the game makes to it are only written to the log; no ads are shown.
using UnityEngine;

/// <summary>
/// The ad SDK bridge used by the loading screen and the back button.
/// </summary>
public static class MisatraSdkObject
{
    /// <summary>
    /// The SDK's ad setting; "0" means ads are off, which is always so here.
    /// </summary>
    public static string GGInt
    {
        get
        {
            Debug.Log("MisatraSdkObject: GGInt asked, answering \"0\" (ads off).");
            return "0";
        }
    }

    public static void CreateObject()
    {
        Debug.Log("MisatraSdkObject: CreateObject asked.");
    }

    public static void AllGGTimeChaPin()
    {
        Debug.Log("MisatraSdkObject: AllGGTimeChaPin asked (timed interstitial); none is shown.");
    }

    public static void androidGGinit()
    {
        Debug.Log("MisatraSdkObject: androidGGinit asked (ad init).");
    }

    public static void androidinitExit()
    {
        Debug.Log("MisatraSdkObject: androidinitExit asked (exit flow).");
    }
}
