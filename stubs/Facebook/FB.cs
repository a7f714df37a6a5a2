// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB, FB.Mobile): no sign-in service here; Init completes, logins answer cancelled.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Token refresh always answers with the error "No active access token". App-link queries
    /// always give an empty, uncancelled result, where the SDK would ask Facebook's service.
    /// </summary>
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public sealed class FB
    {
        private FB()
        {
        }

        /// <summary>
        /// AppId stays empty here, unlike the SDK, where Init sets it from the project's Facebook
        /// settings.
        /// </summary>
        public static string AppId { get; private set; } = string.Empty;

        public static bool IsInitialized { get; private set; }

        // Nobody can sign in here, so there is never a current access token.
        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            Debug.Log("FB.Init");
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
            Debug.Log("FB.ActivateApp");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Debug.Log("FB.LogInWithReadPermissions: no sign-in service, answering cancelled");
            if (callback != null)
            {
                callback(new ResultBase(true, null, string.Empty));
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("FB.LogOut");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB.LogAppEvent: " + logEvent);
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            // No app link opened this program.
            if (callback != null)
            {
                callback(new ResultBase(false, null, string.Empty));
            }
        }

        public sealed class Mobile
        {
            private Mobile()
            {
            }

            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                if (callback != null)
                {
                    callback(new ResultBase(false, "No active access token", string.Empty));
                }
            }

            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
            {
                if (callback != null)
                {
                    callback(new ResultBase(false, null, string.Empty));
                }
            }
        }
    }
}
