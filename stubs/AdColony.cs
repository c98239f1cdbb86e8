// Stand-in for the AdColony ad network (not rebuilt): a configured zone always has a video, which
// "plays" at once, reporting its start and its end; a V4VC video then rewards the zone's amount.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdColony
{
    public delegate void VideoStartedDelegate();
    public delegate void VideoFinishedDelegate();
    public delegate void V4VCResultDelegate(bool success, string currencyName, int amount);

    public static VideoStartedDelegate OnVideoStarted;
    public static VideoFinishedDelegate OnVideoFinished;
    public static V4VCResultDelegate OnV4VCResult;

    /// <summary>The stand-in zone's reward setting for a V4VC video.</summary>
    public static string currencyName = "Scrolls";
    public static int v4vcReward = 5;

    private static List<string> zones = new List<string>();

    public static void Configure(string version, string appId, string[] zoneIds)
    {
        zones = new List<string>(zoneIds);
    }

    public static bool IsVideoAvailable(string zoneId)
    {
        return zones.Contains(zoneId);
    }

    public static void ShowVideoAd(string zoneId)
    {
        if (OnVideoStarted != null) OnVideoStarted();
        Console.WriteLine("[ad] video started in zone {0}: time scale {1}", zoneId, Time.timeScale);
        Console.WriteLine("[ad] video finished in zone {0}", zoneId);
        if (OnVideoFinished != null) OnVideoFinished();
    }

    public static void ShowV4VC(bool popup, string zoneId)
    {
        ShowVideoAd(zoneId);
        Console.WriteLine("[ad] rewarded {0} {1}", v4vcReward, currencyName);
        if (OnV4VCResult != null) OnV4VCResult(true, currencyName, v4vcReward);
    }
}
