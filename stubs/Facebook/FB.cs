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
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IAppLinkResult : IResult
    {
    }

    public interface IAccessTokenRefreshResult : IResult
    {
    }

    /// <summary>A result with no error whose raw JSON carries the call that was sent (and its callback id).</summary>
    public class ResultBase : IAppLinkResult, IAccessTokenRefreshResult
    {
        internal ResultBase(string method, int callbackId)
        {
            RawResult = "{\"callback_id\":\"" + callbackId + "\",\"method\":\"" + method + "\"}";
        }

        public string Error { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }

        public override string ToString()
        {
            return RawResult;
        }
    }

    public static class AppEventName
    {
        public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
    }

    public static class AppEventParameterName
    {
        public const string Description = "fb_description";
    }

    /// <summary>
    /// The SDK with no app configured: Init succeeds and calls back at once, events are accepted, and
    /// requests answer with an empty result that reports no error (no app link, no logged-in user).
    /// Every call is logged.
    /// </summary>
    public static class FB
    {
        static int sCallbackId;

        public static bool IsInitialized { get; private set; }

        /// <summary>Writes a call to the Unity log.</summary>
        static void Record(string call)
        {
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
