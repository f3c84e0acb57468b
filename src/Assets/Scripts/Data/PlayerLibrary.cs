using System;
using System.Collections.Generic;
using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Player levels: the experience each needs and the rewards given on reaching it.
    /// </summary>
    public class PlayerLibrary : PersistentSingleton<PlayerLibrary>
    {
        [SerializeField]
        private PlayerLevelDefinition[] _levels;

        public int LevelsCount
        {
            get { return _levels.Length; }
        }

        /// <summary>
        /// Definition of a zero-based level; levels past the last give the last one.
        /// </summary>
        public PlayerLevelDefinition GetDefinition(int level)
        {
            if (level >= _levels.Length)
            {
                level = _levels.Length - 1;
            }

            return _levels[Math.Max(level, 0)];
        }

        /// <summary>
        /// Total experience needed to reach the level; past the last level, the last level's value.
        /// </summary>
        public int GetExperienceForLevel(int level)
        {
            return GetDefinition(level).Experience;
        }
    }

    [Serializable]
    public class PlayerLevelDefinition
    {
        /// <summary>
        /// Total experience needed to reach this level.
        /// </summary>
        public int Experience;

        public List<PlayerLevelReward> Rewrads;
    }

    [Serializable]
    public class PlayerLevelReward
    {
        public PriceCurrency Currency;
        public int Amount;
    }
}
