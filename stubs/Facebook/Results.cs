// Stand-in for the Facebook SDK for Unity result types and constants (Facebook.Unity): IResult, ILoginResult, AccessToken, AppEventName, AppEventParameterName, Constants.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// These result interfaces have fewer members than the SDK's: there is no ResultDictionary,
    /// login results carry no access token, and app-link results carry no link URL.
    /// </summary>
    public interface IResult
    {
        string Error { get; }

        bool Cancelled { get; }

        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppLinkResult : IResult
    {
    }

    public interface IAccessTokenRefreshResult : IResult
    {
    }

    internal class ResultBase : ILoginResult, IAppLinkResult, IAccessTokenRefreshResult
    {
        internal ResultBase(bool cancelled, string error, string rawResult)
        {
            this.Cancelled = cancelled;
            this.Error = error;
            this.RawResult = rawResult;
        }

        public string Error { get; private set; }

        public bool Cancelled { get; private set; }

        public string RawResult { get; private set; }
    }

    public class AccessToken
    {
        private AccessToken()
        {
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }

        public IEnumerable<string> Permissions { get; private set; }
    }

    public static class AppEventName
    {
        public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";
    }

    public static class AppEventParameterName
    {
        public const string Description = "fb_description";
    }

    internal static class Constants
    {
        public static bool IsMobile
        {
            get
            {
                return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
            }
        }
    }
}
