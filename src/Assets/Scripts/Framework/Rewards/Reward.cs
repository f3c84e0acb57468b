using UnityEngine;

namespace Assets.Scripts.Framework.Rewards
{
    public abstract class Reward : ScriptableObject, IReward
    {
        /// <summary>
        /// Image to show in views for this item
        /// </summary>
        [SerializeField]
        protected Sprite Icon;

        /// <summary>
        /// Description to show in views for this item.
        /// </summary>
        [SerializeField]
        protected string Description;

        /// <summary>
        /// Grants the reward; each subclass decides whether this also charges the player.
        /// </summary>
        public abstract void Award();

        /// <summary>
        /// True when the player can pay; rewards paid for outside the game return true.
        /// </summary>
        public abstract bool CheckPrice();

        public string GetDescription()
        {
            return Description;
        }

        public Sprite GetIcon()
        {
            return Icon;
        }
    }
}
