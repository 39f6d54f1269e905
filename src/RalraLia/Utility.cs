using System;
using System.IO;
using UnityEngine;

namespace RalraLia
{
    public static class Utility
    {
        /// <summary>
        /// The save folder with a trailing separator (callers append file names directly); it is
        /// created when missing.
        /// </summary>
        public static string GetSavePath()
        {
            string path = Application.persistentDataPath + "/";
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// The device's id: the same for every save folder on this device.
        /// </summary>
        public static string GetUDID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

        public static bool HasInternet()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        /// <summary>
        /// Wall-clock time in milliseconds since the Unix epoch.
        /// </summary>
        public static long GetCurrentTimeMillisecond()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// Rounds for display to the given number of decimals: NormalizeFloat(0.15f, 1) is 0.2.
        /// </summary>
        public static float NormalizeFloat(float value, int decimals)
        {
            return (float)Math.Round((decimal)value, decimals, MidpointRounding.AwayFromZero);
        }
    }
}
