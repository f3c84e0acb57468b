using System;
using Assets.Scripts.IAP;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// A booster weapon: its look, its shop reward (which also names its WeaponType) and its levels.
    /// </summary>
    [Serializable]
    public class BoosterDefinition
    {
        public string Name;
        public Sprite Icon;
        public Color IconColor;

        /// <summary>
        /// Shop pack of this booster; Reward.Type is the booster's key.
        /// </summary>
        public BoosterReward Reward;

        public BoosterLevelDefinition[] Levels;

        public float GetDamageForLevel(int level)
        {
            return Levels[level].Damage;
        }

        public float GetRefillTimeForLevel(int level)
        {
            return Levels[level].RefillTime;
        }

        public float GetExplosionRadiusForLevel(int level)
        {
            return Levels[level].ExplosionRadius;
        }
    }
}
