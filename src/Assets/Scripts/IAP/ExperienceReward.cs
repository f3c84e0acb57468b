/*
 * A reward made as an asset that adds its Amount to the player's experience through
 * ProgressManager. It costs nothing, so CheckPrice always passes.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.Rewards;
using UnityEngine;

namespace Assets.Scripts.IAP
{
    [CreateAssetMenu(fileName = "ExperienceReward", menuName = "Experience item", order = 1)]
    public class ExperienceReward : AmountReward
    {
        public override void Award()
        {
            ProgressManager progress = Singleton<ProgressManager>.Instance;
            // Instance is null before any ProgressManager wakes or after it is destroyed; the
            // experience is then dropped.
            if (progress != null)
            {
                progress.AddExperience(Amount);
            }
        }

        // earned, not bought
        public override bool CheckPrice()
        {
            return true;
        }
    }
}
