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
            return _levels[Math.Max(Math.Min(level, _levels.Length - 1), 0)];
        }

        public int GetExperienceForLevel(int level)
        {
            return GetDefinition(level).Experience;
        }
    }

    [Serializable]
    public class PlayerLevelDefinition
    {
        public int Experience;      // total needed to reach this level
        public List<PlayerLevelReward> Rewrads;
    }

    [Serializable]
    public class PlayerLevelReward
    {
        public PriceCurrency Currency;
        public int Amount;
    }
}
