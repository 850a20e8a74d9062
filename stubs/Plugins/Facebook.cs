// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): only what ShareManager calls.
// Nothing is sent anywhere: Init answers at once and every share is reported as posted.
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        bool Cancelled { get; }
        string Error { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public static class FB
    {
        static bool initialized;
        static int postCounter;

        /// <summary>
        /// This stub ignores onHideUnity and authResponse, while the SDK calls onHideUnity when its
        /// views cover or uncover the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            initialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            ShareResult result = initialized
                ? new ShareResult(false, null, "standin-post-" + (++postCounter))
                : new ShareResult(false, "FB.Init has not been called", null);
            if (callback != null) callback(result);
        }

        class ShareResult : IShareResult
        {
            public ShareResult(bool cancelled, string error, string postId) { Cancelled = cancelled; Error = error; PostId = postId; }
            public bool Cancelled { get; private set; }
            public string Error { get; private set; }
            public string PostId { get; private set; }
        }
    }
}
