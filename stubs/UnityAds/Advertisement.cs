// Stand-in for Unity Ads: an ad "shows" at once and reports the result named by env var TANKS_AD_RESULT.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>
        /// An ad is always at hand.
        /// </summary>
        public static bool IsReady()
        {
            return true;
        }

        /// <summary>
        /// Shows the ad at once: the result is TANKS_AD_RESULT (Finished, Skipped or Failed; Finished when unset),
        /// read at each call, logged, then given to the callback.
        /// </summary>
        public static void Show(ShowOptions options)
        {
            ShowResult result = ShowResult.Finished;
            string setting = Environment.GetEnvironmentVariable("TANKS_AD_RESULT");
            if (!string.IsNullOrEmpty(setting) && !Enum.TryParse(setting.Trim(), true, out result))
            {
                Debug.LogWarning("TANKS_AD_RESULT '" + setting + "' is not Finished, Skipped or Failed; using Finished");
                result = ShowResult.Finished;
            }

            Debug.Log("Ad shown: " + result);
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }
    }
}
