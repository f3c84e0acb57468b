using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.Rewards;
using UnityEngine;

namespace Assets.Scripts.IAP
{
    /// <summary>
    /// Experience for the player, e.g. at the end of a match.
    /// </summary>
    [CreateAssetMenu(fileName = "ExperienceReward", menuName = "Experience item", order = 1)]
    public class ExperienceReward : AmountReward
    {
        public override void Award()
        {
            ProgressManager progress = Singleton<ProgressManager>.Instance;
            // Without a ProgressManager instance, the award is skipped with no error.
            if (progress != null)
            {
                progress.AddExperience(Amount);
            }
        }

        /// <summary>
        /// Earned, not bought, so there is no price to check.
        /// </summary>
        public override bool CheckPrice()
        {
            return true;
        }
    }
}
