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
        public static bool IsReady()
        {
            return true;
        }

        // TANKS_AD_RESULT is read at each call; Finished when unset.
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
            options.resultCallback?.Invoke(result);
        }
    }
}
