/*
 * Base for rewards carrying an integer Amount, set in the inspector or through SetAmount, which
 * subclasses read when Award runs.
 */
using UnityEngine;

namespace Assets.Scripts.Framework.Rewards
{
    public abstract class AmountReward : Reward
    {
        /// <summary>
        /// Amount reward is given for
        /// </summary>
        [SerializeField]
        protected int Amount;

        public int GetAmount()
        {
            return Amount;
        }

        public void SetAmount(int value)
        {
            Amount = value;
        }
    }
}
