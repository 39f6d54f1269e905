// Stand-in for the Facebook Unity SDK (Facebook.Unity: FB, results, delegates, app event names): headless stand-in written for this project, not Facebook's code.
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<in T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
        string TargetUrl { get; }
        string Ref { get; }
        IDictionary<string, object> Extras { get; }
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    /// <summary>A result with no error whose dictionary carries the call that was sent (and its callback id).</summary>
    public class ResultBase : IAppLinkResult, IAccessTokenRefreshResult
    {
        internal ResultBase(string method, int callbackId)
        {
            ResultDictionary = new Dictionary<string, object> { { "callback_id", callbackId.ToString() }, { "method", method } };
            RawResult = "{\"callback_id\":\"" + callbackId + "\",\"method\":\"" + method + "\"}";
            Extras = new Dictionary<string, object>();
        }

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
        public string Url { get; private set; }
        public string TargetUrl { get; private set; }
        public string Ref { get; private set; }
        public IDictionary<string, object> Extras { get; private set; }
        public AccessToken AccessToken { get; private set; }

        public override string ToString()
        {
            return RawResult;
        }
    }

    public static class AppEventName
    {
        public const string ActivatedApp = "fb_mobile_activate_app";
        public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
    }

    public static class AppEventParameterName
    {
        public const string Description = "fb_description";
    }

    /// <summary>
    /// The SDK with no app configured: Init succeeds and calls back at once, events are accepted, and
    /// requests answer with an empty result that reports no error (no app link, no logged-in user).
    /// Every call is recorded in Calls and logged.
    /// </summary>
    public static class FB
    {
        static int sCallbackId;

        /// <summary>What the game sent, one line per call (e.g. "LogAppEvent fb_mobile_achievement_unlocked  {fb_description=...}").</summary>
        public static readonly List<string> Calls = new List<string>();

        public static bool IsInitialized { get; private set; }

        /// <summary>Keeps a call in Calls and writes it to the Unity log.</summary>
        static void Record(string call)
        {
            Calls.Add(call);
            UnityEngine.Debug.Log("[FB] " + call);
        }

        /// <summary>The configured app id: none here.</summary>
        public static string AppId
        {
            get { return ""; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Record("Init");
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Record("ActivateApp");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            var p = parameters == null ? "" : string.Join(", ", parameters.Select(kv => kv.Key + "=" + kv.Value));
            Record("LogAppEvent " + logEvent + " " + (valueToSum.HasValue ? valueToSum.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : "") + " {" + p + "}");
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            Answer("GetAppLink", callback);
        }

        static void Answer<T>(string method, FacebookDelegate<T> callback) where T : IResult
        {
            Record(method);
            object result = new ResultBase(method, ++sCallbackId);
            if (callback != null)
            {
                callback((T)result);
            }
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                Answer("RefreshCurrentAccessToken", callback);
            }

            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
            {
                Answer("FetchDeferredAppLinkData", callback);
            }
        }
    }
}
