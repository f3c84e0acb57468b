/*
 * Draws one upgrade stat row: the current total, the gain to the next level or "MAX", and two
 * sliders showing the current and next totals as fractions of the last-level total.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Upgrade
{
    public class UpgradeDialogItem : MonoBehaviour
    {
        public Text CurrentAmount;
        public Text AddAmount;
        public Slider CurrentProgressSlider;
        public Slider NewProgressSlider;

        /// <summary>
        /// Every amount is an addition to startAmount; e.g. start 100, current 20, next 50, max 100
        /// shows "120.0", "+ 30.0" and sliders at 0.6 and 0.75.
        /// </summary>
        public void UpdateView(float startAmount, float currentLevelAmount, float addAmount, float maxAddAmount,
            bool isMax)
        {
            float newAmount = startAmount + addAmount;
            float curAmouny = startAmount + currentLevelAmount;
            float maxAmount = startAmount + maxAddAmount;

            CurrentAmount.text = curAmouny.ToString("f1");
            AddAmount.text = isMax ? "MAX" : "+ "+(addAmount - currentLevelAmount).ToString("f1");

            CurrentProgressSlider.value = isMax ? 1 : curAmouny / maxAmount;
            NewProgressSlider.value = isMax ? 1 : newAmount / maxAmount;
        }
    }
}
