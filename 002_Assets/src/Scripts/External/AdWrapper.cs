using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System;

namespace Common
{
    public static class AdWrapper
    {
        const string adString = "rewardedVideo";

        /// <summary>
        /// Shows ad.
        /// </summary>
        public static void ShowAd(Action<ShowResult> callback)
        {
            if (Advertisement.IsReady(adString))
            {
                var options = new ShowOptions();
                options.resultCallback = callback;
                Advertisement.Show(adString, options);
            }
            else
            {
                callback.Invoke(ShowResult.Failed);
            }
        }

        /// <summary>
        /// Determines whether this instance is avalible.
        /// </summary>
        /// <returns><c>true</c> if this instance is avalible; otherwise, <c>false</c>.</returns>
        public static bool IsAvalible()
        {
            return Advertisement.IsReady(adString);
        }
    }
}
