// Stand-in for the Umeng analytics SDK and its online parameters server, which can't be had here. It prints
// what it is asked to do; the online parameters come from the key=value file that FIREWORKS_ONLINE_CONFIG
// names, by default stubs/online.cfg, copied beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace Umeng
{
    public static class Analytics
    {
        static Dictionary<string, string> onlineConfig = new Dictionary<string, string>();

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) =>
            Console.WriteLine("Umeng: started, app key " + appKey + ", channel " + channelId);

        public static void SetLogEnabled(bool value) => Console.WriteLine("Umeng: log enabled " + value);

        public static void UpdateOnlineConfig()
        {
            string file = Environment.GetEnvironmentVariable("FIREWORKS_ONLINE_CONFIG") ?? Path.Combine(AppContext.BaseDirectory, "stubs", "online.cfg");
            onlineConfig = UnityEngine.PlayerPrefs.Read(file);
            Console.WriteLine("Umeng: online config " + string.Join(" ", onlineConfig));
        }

        // Null when the parameter is absent.
        public static string GetConfigParamForKey(string key) => onlineConfig.GetValueOrDefault(key);
    }
}
