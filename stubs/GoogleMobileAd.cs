// Stand-in for the GoogleMobileAd plugin (an ad service), which can't be had here: it prints what it is asked to do.
using System;
using UnityEngine;

public static class GoogleMobileAd
{
    public static GoogleMobileAdBanner banner1;

    public static void LoadInterstitialAd() => Console.WriteLine("GoogleMobileAd: interstitial loaded");
    public static void ShowInterstitialAd() => Console.WriteLine("GoogleMobileAd: interstitial shown");
    public static void StartInterstitialAd() => Console.WriteLine("GoogleMobileAd: interstitial loaded and shown");

    public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        Console.WriteLine("GoogleMobileAd: " + size + " banner at " + anchor);
        return new GoogleMobileAdBanner();
    }
}

public class GoogleMobileAdBanner
{
    public void Hide() => Console.WriteLine("GoogleMobileAd: banner hidden");
}

public enum GADBannerSize { BANNER }
