// Stands in for the phone's native bridge (outside code: analytics, ads, billing, device): prints requests, no network, nothing bought.
using System.Collections.Generic;
using UnityEngine;

public static class Platform
{
    /// <summary>Every analytics event logged, as "event key=value", oldest first.</summary>
    public static List<string> LoggedEvents = new List<string>();

    /// <summary>The products on sale; the first removes the ads.</summary>
    public static string[] coinSkus = { "no_ads" };

    /// <summary>The kind of rewarded video asked for next.</summary>
    public static int VideoAdsType;

    public static void FlurryLogEventMap(string eventName, string key, string value)
    {
        string entry = eventName + " " + key + "=" + value;
        LoggedEvents.Add(entry);
        Debug.Log("Analytics: " + entry);
    }

    public static string GetPhoneModel()
    {
        return "Generic Phone";
    }

    /// <summary>The purchase is never made here, so the ads stay.</summary>
    public static bool IsAdsFree()
    {
        return false;
    }

    public static void Billing(string sku)
    {
        Debug.Log("Billing: purchase of " + sku + " requested; nothing bought");
    }

    public static bool IsVideoAdsReady()
    {
        return true;
    }

    public static bool CheckNetworkAccess()
    {
        return false;
    }

    /// <summary>The video's end is reported by whoever watches it, through the game's AdsController.</summary>
    public static void ShowVideoAds()
    {
        Debug.Log("Ads: rewarded video " + VideoAdsType + " is showing");
    }

    /// <summary>Nothing is put on screen.</summary>
    public static void ShowFullScreenAd()
    {
        Debug.Log("Ads: full-screen ad requested");
    }

    public static void SetNotificationAlarm()
    {
        Debug.Log("Notification alarm set");
    }
}
