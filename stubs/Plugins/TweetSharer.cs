// Stand-in for the UnityTweetSharer plug-in (TweetSharer): only what ShareManager calls.
// Nothing is sent anywhere: every tweet is reported as a success at once.
using System;

namespace UnityTweetSharer
{
    public enum TweetResult { Success, Cancelled, Failed }

    public class TweetSharer
    {
        static readonly TweetSharer instance = new TweetSharer();
        public static TweetSharer Instance { get { return instance; } }

        public void Tweet(string text, Action<TweetResult> callback, string link, string image)
        {
            if (callback != null) callback(TweetResult.Success);
        }
    }
}
