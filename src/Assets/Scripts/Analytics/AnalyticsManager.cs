/*
 * Reports purchases and upgrades as Unity Analytics custom events. Each public method packs its
 * arguments into a dictionary under fixed lowercase keys, names the event and hands both to Send.
 * Send is the one place that calls UnityAnalytics.CustomEvent.
 */
using System.Collections.Generic;
using UnityAnalytics = UnityEngine.Analytics.Analytics;

namespace Assets.Scripts.Analytics
{
    public static class AnalyticsManager
    {
        public static void FullEnergy(int price)
        {
            Send("full_energy", new Dictionary<string, object> { { "price", price } });
        }

        public static void StartBoosterGrade(string boosterName, int level)
        {
            Send("start_booster_grade", new Dictionary<string, object> { { "booster", boosterName }, { "level", level } });
        }

        public static void SpeedUpBoosterGrade(string boosterName, int level, int cost)
        {
            Send("speed_up_booster_grade", new Dictionary<string, object> { { "booster", boosterName }, { "level", level }, { "cost", cost } });
        }

        public static void StartTankGrade(string tankName, int level)
        {
            Send("start_tank_grade", new Dictionary<string, object> { { "tank", tankName }, { "level", level } });
        }

        public static void SpeedUpTankGrade(string tankName, int level, int cost)
        {
            Send("speed_up_tank_grade", new Dictionary<string, object> { { "tank", tankName }, { "level", level }, { "cost", cost } });
        }

        /// <summary>
        /// Every event passes through here, so a change to how events are sent touches only this
        /// method. The result of CustomEvent is discarded, so callers never learn whether an event
        /// was accepted.
        /// </summary>
        private static void Send(string eventName, Dictionary<string, object> data)
        {
            UnityAnalytics.CustomEvent(eventName, data);
        }
    }
}
