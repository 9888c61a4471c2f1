// Stand-in for the Waps ad and feedback SDK (an ad service), which can't be had here: it prints what it is asked to do.
using System;

public class WapsAd
{
    public static readonly WapsAd Instance = new WapsAd();

    public void ShowAd() => Console.WriteLine("WapsAd: ad shown");
    public void FeefBack() => Console.WriteLine("WapsAd: feedback screen shown");
}
