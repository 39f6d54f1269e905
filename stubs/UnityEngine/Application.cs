// Stand-in for UnityEngine (Application, SystemInfo, Debug, platform enums): headless replacement written for this project, not Unity's code.
using System;
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        /// <summary>Host.PersistentDataPath, else env TORMERIX_SAVE_DIR, else &lt;temp&gt;/TormeRix; created on demand.</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Host.PersistentDataPath;
                if (string.IsNullOrEmpty(p)) p = Environment.GetEnvironmentVariable("TORMERIX_SAVE_DIR");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "TormeRix");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static bool isMobilePlatform => false;
        public static NetworkReachability internetReachability => Host.InternetReachability;

        /// <summary>OnApplicationQuit goes to every live script, then Host.QuitRequested is set.</summary>
        public static void Quit() => Host.Quit();
    }

    public static class SystemInfo
    {
        /// <summary>This machine's id (/etc/machine-id, else /var/lib/dbus/machine-id), else the machine name.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                foreach (string file in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                {
                    string id = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
                    if (id.Length > 0) return id;
                }
                return Environment.MachineName;
            }
        }
    }

    /// <summary>Writes to Host.LogWriter; warnings, errors and exceptions carry a prefix.</summary>
    public static class Debug
    {
        static void Write(string prefix, object message) => Host.LogWriter.WriteLine(prefix + (message ?? "Null"));

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception);
        }
    }
}

// Imported by the game's files (using directives) without members in use.
namespace UnityEngine.SceneManagement { }
namespace UnityEngine.SocialPlatforms { }
