/*
 * One animated reward row on the battle result screen; Init both displays and grants the reward,
 * and Reward keeps the granted total for GameOverDialog to sum.
 */
using Assets.Scripts.Data;
using Assets.Scripts.Framework;
using Assets.Scripts.Framework.Rewards;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Game
{
    public class BattleRewardItem : MonoBehaviour
    {
        public Image Icon;
        public Text RewardAmount;
        public Text Description;
        public Text AmountText;
        public Image NoAmountImage;
        public Animation Animation;

        /// <summary>
        /// Total granted by Init: the single amount, or the amount times the count.
        /// </summary>
        public int Reward { get; private set; }

        public void Init(AmountReward reward, int amountRewards = 0)
        {
            Icon.sprite = reward.GetIcon();
            RewardAmount.text = reward.GetAmount().ToString();
            Description.text = reward.GetDescription();
            AmountText.text = amountRewards.ToString();

            // A count of zero means one grant shown without a count, with NoAmountImage in place
            // of AmountText.
            if (amountRewards == 0)
            {
                Reward = reward.GetAmount();
                reward.Award();
            }
            else
            {
                // Each unit is granted separately: a 50-gold kill reward with 3 kills is awarded
                // three times and Reward becomes 150.
                for (int i = 0; i < amountRewards; i++)
                {
                    reward.Award();
                }

                Reward = reward.GetAmount() * amountRewards;
            }

            // Overwrites the per-unit amount written above with the total.
            RewardAmount.text = Reward.ToString();

            AmountText.enabled = amountRewards != 0;
            NoAmountImage.enabled = amountRewards == 0;

            Animation.Play("ShowItem");
        }
    }
}
