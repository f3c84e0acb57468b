using System;
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.Rewards;
using UnityEngine;

namespace Assets.Scripts.IAP
{
    /// <summary>
    /// Composite Amount reward.
    /// </summary>
    [Serializable]
    public class CompositeAmountReward
    {
        [SerializeField]
        protected AmountReward[] Rewards;

        /// <summary>
        /// Gives rewards after IAP purchase made
        /// </summary>
        public void Award()
        {
            // Awards every entry, in array order.
            for (int i = 0; i < Rewards.Length; i++)
            {
                Rewards[i].Award();
            }
        }

        public int GetAmount()
        {
            // Reports only the first entry's amount, and 0 when there are no entries.
            if (Rewards.Length > 0)
            {
                return Rewards[0].GetAmount();
            }

            return 0;
        }

        /// <summary>
        /// Get an array of rewards in this composite one
        /// </summary>
        public AmountReward[] GetRewards()
        {
            // Returns the stored array itself, so changes made by callers affect this reward.
            return Rewards;
        }
    }
}
