using System;
using UnityEngine.Advertisements;

namespace TanksMP
{
    public static class UnityAdsManager
    {
        private const int AdFrequency = 3;      // calls without force show an ad every third call

        private static int _calls;

        public static event Action<ShowResult> adResultEvent;

        /// <summary>
        /// Whether an ad is shown; force (rewarded ads) skips the frequency limit.
        /// </summary>
        public static bool ShowAd(bool force = false)
        {
            if ((!force && ++_calls % AdFrequency != 0) || !Advertisement.IsReady())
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
