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
        public Price UpgradePrice;      // of upgrading to this level
        public float UpgradeTime;       // seconds; 0 or less applies the level at once
        public float Damage;            // health restored for first aid
        public float RefillTime;        // seconds of cooldown after use
        public float ExplosionRadius;
    }
}
