// Stand-in for UnityEngine (Application, Debug, platform enums): headless replacement written for this project, not Unity's code.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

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

        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static bool isPlaying => true;
        public static string version => "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability => Host.InternetReachability;

        /// <summary>OnApplicationQuit goes to every live script, then Host.QuitRequested is set.</summary>
        public static void Quit() => Host.Quit();
    }

    /// <summary>Writes to Host.LogWriter; warnings, errors and exceptions carry a prefix.</summary>
    public static class Debug
    {
        public static bool isDebugBuild => true;

        static void Write(string prefix, object message) => Host.LogWriter.WriteLine(prefix + (message ?? "Null"));

        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));

        public static void LogException(Exception exception)
        {
            Host.Exceptions.Add(exception);
            Write("Exception: ", exception);
        }

        public static void LogException(Exception exception, Object context) => LogException(exception);

        public static void Assert(bool condition)
        {
            if (!condition) Write("Error: ", "Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write("Error: ", "Assertion failed: " + message);
        }
    }
}

// Imported by the game's files (using directives) without members in use.
namespace UnityEngine.SceneManagement { }
namespace UnityEngine.SocialPlatforms { }
