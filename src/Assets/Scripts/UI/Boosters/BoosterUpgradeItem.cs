/*
 * Fills one stat row of the upgrade dialog with the current value and the change the next level
 * brings, or "MAX" at the top level.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Boosters
{
    public class BoosterUpgradeItem : MonoBehaviour
    {
        public Text Amount;
        public Text AddAmount;
        public Text NameText;

        public void Init(float amount, float nextLevelAmount, bool isMax, bool isAdd,string format)
        {
            Amount.text = amount.ToString(format);

            var add = isAdd ? "+" : string.Empty;
            // The change is next minus current in the given format: 12.5 to 15 with "f1" and isAdd
            // gives "+2.5".
            AddAmount.text = isMax ? "MAX" : add + (nextLevelAmount - amount).ToString(format);
        }
    }
}
