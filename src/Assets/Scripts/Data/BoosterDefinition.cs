/*
 * Shop and balance data for one booster, with stats per level looked up by zero-based level index.
 */
using System;
using Assets.Scripts.IAP;
using UnityEngine;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class BoosterDefinition
    {
        public string Name;
        public Sprite Icon;
        public Color IconColor;
        public BoosterReward Reward;    // the shop pack; Reward.Type is the booster's key
        public BoosterLevelDefinition[] Levels;

        /// <summary>
        /// Levels[level] throws for an index outside the array, so callers must pass 0 to
        /// Levels.Length - 1.
        /// </summary>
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
