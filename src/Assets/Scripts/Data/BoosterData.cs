using System;
using TanksMP;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Saved stock and level of one booster type.
    /// </summary>
    [Serializable]
    public class BoosterData
    {
        public WeaponType Type;
        public int Amount;

        /// <summary>
        /// Zero-based index into the booster's Levels.
        /// </summary>
        public int Level;

        /// <summary>
        /// Seconds until the running upgrade ends; 0 when none runs.
        /// </summary>
        public float UpgradeTimeLeft;

        public BoosterData()
        {
        }

        public BoosterData(WeaponType type, int amount)
        {
            Type = type;
            Amount = amount;
        }
    }
}
