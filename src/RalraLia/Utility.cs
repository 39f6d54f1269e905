using System;
using System.IO;
using UnityEngine;

namespace RalraLia
{
    public static class Utility
    {
        private const string UDID_FILE = "udid";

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
        /// A device id that stays the same between runs: made once and kept in the save folder.
        /// </summary>
        public static string GetUDID()
        {
            string file = GetSavePath() + UDID_FILE;
            if (File.Exists(file))
            {
                string id = File.ReadAllText(file).Trim();
                if (id.Length > 0)
                    return id;
            }
            string udid = Guid.NewGuid().ToString("N");
            File.WriteAllText(file, udid);
            return udid;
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
            if (float.IsNaN(value) || Math.Abs(value) > 1e20f)
                return value;
            return (float)Math.Round((decimal)value, decimals, MidpointRounding.AwayFromZero);
        }
    }
}
