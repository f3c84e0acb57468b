using System;
using Assets.Scripts.Framework;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// One upgrade level of a booster. Level 0 is the starting level.
    /// </summary>
    [Serializable]
    public class BoosterLevelDefinition
    {
        /// <summary>
        /// Price of upgrading to this level.
        /// </summary>
        public Price UpgradePrice;

        /// <summary>
        /// Seconds the upgrade takes; 0 or less applies it at once.
        /// </summary>
        public float UpgradeTime;

        /// <summary>
        /// Damage dealt, or health restored for first aid.
        /// </summary>
        public float Damage;

        /// <summary>
        /// Cooldown in seconds after use.
        /// </summary>
        public float RefillTime;

        public float ExplosionRadius;
    }
}
