// Stand-in for the Facebook SDK (Facebook.Unity): there is no Facebook here. Init calls back at once,
// IsLoggedIn stays false, and every share, graph call or invite calls back at once with a result
// whose Error says the service is not available.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface IShareResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppInviteResult : IResult { }
    public interface ILoginResult : IResult { }

    sealed class Unavailable : IShareResult, IGraphResult, IAppInviteResult, ILoginResult
    {
        public const string Message = "Facebook is not available here";
        public string Error => Message;
        public bool Cancelled => false;
        public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object> { { "error", Message } };
    }

    public static class FB
    {
        static FB() { EngineHost.OnReset += () => IsInitialized = false; }
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => false;
        /// <summary>
        /// Only onInitComplete is used here; onHideUnity and authResponse are ignored, whereas the
        /// SDK keeps onHideUnity and calls it when Facebook views hide or show the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }
        /// <summary>
        /// The empty body does nothing in this stub, unlike the SDK, where it ends the current
        /// user's login session.
        /// </summary>
        public static void LogOut() { }
        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription,
            Uri picture, string mediaSource, FacebookDelegate<IShareResult> callback = null) => callback?.Invoke(new Unavailable());
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
            => callback?.Invoke(new Unavailable());
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
            => callback?.Invoke(new Unavailable());

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
                => callback?.Invoke(new Unavailable());
        }
    }
}
