/*
 * Starts Umeng analytics for one channel, then after a delay reads the online config to set the
 * static AD flag that other code can read. The version parameter holds channel,version pairs
 * separated by "|". Ads stay off only when this build's channel maps to exactly its own version,
 * or when the "ad" parameter is missing or "0". If AD ends up true, an interstitial ad load is
 * requested. HKEY is copied from the config in the same pass.
 */
using UnityEngine;
using Umeng;
using System.Collections.Generic;
using System;
public class UmSDK : MonoBehaviour {

    public static  bool AD ;

    public static string HKEY = string.Empty;

    string appKey = "YOUR_DEFAULT_APP_KEY" ; 

    string channel = "360";

    private const string CONST_PARAM_AD = "ad";
	private const string CONST_PARAM_HKEY = "hkey";
    private const string CONST_CUR_VERSION = "version";

    string curVersion = "1.3.3";

    void Awake()
    {
        // Keeps this object alive across scene loads so the delayed config check still runs.
        DontDestroyOnLoad(gameObject);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    // Use this for initialization
    void Start()
    {
        appKey = "YOUR_APP_KEY";
        Analytics.StartWithAppKeyAndChannelId(appKey, channel);
        Analytics.UpdateOnlineConfig();
		Analytics.SetLogEnabled(true);
        Invoke("CheckOnLineConfig", 1.2f);
    }

    void CheckAd()
    {
        // Ads are on when the "ad" value parses to 1, but off whenever the whole version value
        // equals curVersion as a single string.
        AD = int.Parse(Analytics.GetConfigParamForKey(CONST_PARAM_AD)) == 1;
        if (Analytics.GetConfigParamForKey(CONST_CUR_VERSION).Equals(curVersion))
        {
            AD = false;
        }
        Debug.Log("AD : " + AD);
    }

    void CheckOnLineConfig()
    {
        HKEY = Analytics.GetConfigParamForKey(CONST_PARAM_HKEY);
        string onlineVersion = Analytics.GetConfigParamForKey(CONST_CUR_VERSION);
        Dictionary<string, string> channelVersionMap = new Dictionary<string, string>();
        if (onlineVersion == null)
        {
            AD = true;
        }
        else if (onlineVersion.Contains("|"))
        {
            // Example: "360,1.3.3|other,1.2" yields {360: 1.3.3, other: 1.2}, so channel 360 at
            // version 1.3.3 turns AD off.
            string[] channels = onlineVersion.Split('|');
            foreach (var channelVS in channels)
            {
                if (channelVS.Contains(","))
                {
                    string[] cv = channelVS.Split(',');
                    if (cv.Length > 1)
                    {
                        channelVersionMap.Add(cv[0], cv[1]);
                    }
                }
            }
        }
        else if (onlineVersion.Contains(","))
        {
            string[] cv = onlineVersion.Split(',');
            if (cv.Length > 1)
            {
                channelVersionMap.Add(cv[0], cv[1]);
            }
        }

        if (channelVersionMap.ContainsKey(channel))
        {
            if (curVersion.Equals(channelVersionMap[channel]))
            {
                AD = false;
            }
            else
            {
                AD = true;
            }
        }
        else {
            AD = true;
        }


        string adParam = Analytics.GetConfigParamForKey(CONST_PARAM_AD);
        // This check runs last, so a missing or "0" ad parameter disables ads even when the
        // version check enabled them.
        if (adParam == null||adParam.Equals("0"))
        {
            AD = false;
        }
        Debug.Log("channel version " + onlineVersion + "  ad config " + adParam + "  ad : " + AD + "current chanel " + channel + "  current version  " + curVersion);
        
        foreach (KeyValuePair<string, string> pair in channelVersionMap)
        {
            Debug.Log("channel : " + pair.Key+" version : "+pair.Value);
        }
        if (AD)
        {
            GoogleMobileAd.LoadInterstitialAd();
            Debug.Log("load ad mmmmmmm");
        }
    }
}
