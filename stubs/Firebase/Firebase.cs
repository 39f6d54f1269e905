// Stand-in for the Firebase Unity SDK (Firebase.FirebaseApp, Firebase.RemoteConfig old static API): headless stand-in written for this project, not Google's code.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    /// <summary>Nothing needs installing here: the dependencies are always available.</summary>
    public static class FirebaseApp
    {
        public static DependencyStatus CheckDependencies()
        {
            return DependencyStatus.Available;
        }

        public static Task<DependencyStatus> FixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Invalid, Throttled, Error }

    public struct ConfigValue
    {
        readonly string mValue;

        internal ConfigValue(string value)
        {
            mValue = value;
        }

        /// <summary>The value as a whole number; 0 for the static value or text that is not a number.</summary>
        public long LongValue
        {
            get
            {
                double d;
                return double.TryParse(mValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? (long)d : 0;
            }
        }
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; }
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    /// <summary>
    /// Remote Config for a project with no parameters published: a fetch succeeds at once (a finished Task) and
    /// brings no values, so after ActivateFetched every key still reads its default (a key with no default
    /// reads the static value: 0). Thread-safe: the game reads it from a ContinueWith continuation.
    /// </summary>
    public static class FirebaseRemoteConfig
    {
        static readonly object sLock = new object();
        static readonly Dictionary<string, string> sDefaults = new Dictionary<string, string>();
        static readonly ConfigInfo sInfo = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

        public static ConfigInfo Info
        {
            get { return sInfo; }
        }

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            lock (sLock)
            {
                foreach (var kv in defaults)
                {
                    sDefaults[kv.Key] = Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            lock (sLock)
            {
                sInfo.LastFetchStatus = LastFetchStatus.Success;
            }
            return Task.CompletedTask;
        }

        /// <summary>Makes the fetched values active; false, as the fetch brought nothing new to activate.</summary>
        public static bool ActivateFetched()
        {
            return false;
        }

        public static ConfigValue GetValue(string key)
        {
            lock (sLock)
            {
                string v;
                if (sDefaults.TryGetValue(key, out v))
                {
                    return new ConfigValue(v);
                }
                return new ConfigValue(null);
            }
        }
    }
}
