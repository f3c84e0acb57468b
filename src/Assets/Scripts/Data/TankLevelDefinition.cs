using System;
using Assets.Scripts.Framework;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// One upgrade level of a tank. Level 0 is the base tank; the bonuses add to the base values.
    /// </summary>
    [Serializable]
    public class TankLevelDefinition
    {
        public int AdditionalHealth;
        public int AdditionalDamage;

        /// <summary>
        /// Seconds taken off ShotDelay; must stay below it.
        /// </summary>
        public float ReduceShotDelay;

        /// <summary>
        /// Price of upgrading to this level.
        /// </summary>
        public Price UpgradePrice;

        /// <summary>
        /// Seconds the upgrade takes; 0 or less applies it at once.
        /// </summary>
        public float UpgradeTime;
    }
}
