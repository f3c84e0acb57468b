using System;
using UnityEngine.Advertisements;

namespace TanksMP
{
    /// <summary>
    /// Shows ads; every result goes to all adResultEvent subscribers.
    /// </summary>
    public static class UnityAdsManager
    {
        /// <summary>
        /// Calls without force show an ad only every this many calls.
        /// </summary>
        private const int AdFrequency = 3;

        private static int _calls;

        public static event Action<ShowResult> adResultEvent;

        /// <summary>
        /// Returns whether an ad is shown; force (rewarded ads) skips the frequency limit.
        /// </summary>
        public static bool ShowAd(bool force = false)
        {
            if (!force && ++_calls % AdFrequency != 0)
            {
                return false;
            }
            if (!Advertisement.IsReady())
            {
                return false;
            }

            Advertisement.Show(new ShowOptions { resultCallback = HandleResult });
            return true;
        }

        private static void HandleResult(ShowResult result)
        {
            if (adResultEvent != null)
            {
                adResultEvent(result);
            }
        }
    }
}
