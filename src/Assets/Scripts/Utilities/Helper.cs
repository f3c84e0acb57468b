/*
 * Formats a duration in seconds as zero-padded text in five layouts, each built from the
 * components of a TimeSpan.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Utilities
{
    public static class Helper
    {
        /// <summary>
        /// TimeSpan.Hours runs 0 to 23, so whole days are dropped: 90061 s (1 day 1 h 1 min 1 s)
        /// gives "01:01:01". The same holds for the other hour formats here.
        /// </summary>
        public static string GetFormatTimeFromSeconds(float seconds)
        {
            TimeSpan t = TimeSpan.FromSeconds(seconds);
            return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
        }

        /// <summary>
        /// Formats without hours drop them as well: 3725 s gives "02:05", not "62:05". This one is
        /// an extension on float.
        /// </summary>
        public static string GetFormatTimeMSFromSeconds(this float seconds)
        {
            TimeSpan t = TimeSpan.FromSeconds(seconds);
            return string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        }

        public static string GetFormatHMSFromSeconds(float seconds)
        {
            TimeSpan t = TimeSpan.FromSeconds(seconds);
            return string.Format("{0:D2}h {1:D2}m {2:D2}s", t.Hours, t.Minutes, t.Seconds);
        }

        public static string GetFormatMSFromSeconds(float seconds)
        {
            TimeSpan t = TimeSpan.FromSeconds(seconds);
            return string.Format("{0:D2}m {1:D2}s", t.Minutes, t.Seconds);
        }

        public static string GetFormatHMFromSeconds(this float seconds)
        {
            TimeSpan t = TimeSpan.FromSeconds(seconds);
            return string.Format("{0:D2}h {1:D2}m", t.Hours, t.Minutes);
        }
    }
}
