using Assets.Scripts.Framework.Rewards;
using UnityEngine;

namespace Assets.Scripts.IAP
{
    /// <summary>
    /// Currency item
    /// </summary>
    public class CurrencyItem
    {
        /// <summary>
        /// Every member below reads through Definition, which must be set before use.
        /// </summary>
        public CurrencyItemDefinition Definition;

        public string ID
        {
            get { return Definition.ID; }
        }

        public string Name
        {
            get { return Definition.Name; }
        }

        public string Description
        {
            get { return Definition.Description; }
        }

        public int RewardAmount
        {
            get { return Definition.Reward.GetAmount(); }
        }

        /// <summary>
        /// Crystal cost taken from the GoldReward; RewardAmount is the gold it gives.
        /// </summary>
        public int Price
        {
            get { return Definition.Reward.GetPrice(); }
        }

        /// <summary>
        /// Gets the asset image
        /// </summary>
        public Sprite GetImage()
        {
            return Definition.Image;
        }

        /// <summary>
        /// Award user for purchased item
        /// </summary>
        public void Award()
        {
            // Charges crystals and adds gold without testing the balance, so call CheckPrice
            // first.
            Definition.Reward.Award();
        }

        public bool CheckPrice()
        {
            return Definition.Reward.CheckPrice();
        }
    }

    /// <summary>
    /// Currency item definition
    /// </summary>
    [System.Serializable]
    public class CurrencyItemDefinition
    {
        /// <summary>
        /// Unique string ID
        /// </summary>
        public string ID;

        /// <summary>
        /// Display name of item
        /// </summary>
        public string Name;

        /// <summary>
        /// Description of item
        /// </summary>
        public string Description;

        /// <summary>
        /// Icon of item
        /// </summary>
        public Sprite Image;

        public GoldReward Reward;
    }
}
