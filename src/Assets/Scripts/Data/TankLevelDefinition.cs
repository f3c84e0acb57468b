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
        public float ReduceShotDelay;   // seconds taken off ShotDelay; must stay below it
        public Price UpgradePrice;      // of upgrading to this level
        public float UpgradeTime;       // seconds; 0 or less applies the level at once
    }
}
