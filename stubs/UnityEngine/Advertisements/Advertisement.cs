// Stand-in for Unity Ads (UnityEngine.Advertisements): only what AdWrapper and Advertiestment call.
// No ad is played: an ad is always ready and is reported as watched to the end at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady() { return true; }

        public static bool IsReady(string placementId) { return true; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(ShowResult.Finished);
        }
    }
}
