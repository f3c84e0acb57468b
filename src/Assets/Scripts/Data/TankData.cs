using System;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Saved state of one tank, at its library index.
    /// </summary>
    [Serializable]
    public class TankData : UpgradeData
    {
        public bool Unlocked;
    }

    /// <summary>
    /// Saved level of a tank or booster and its running upgrade.
    /// </summary>
    [Serializable]
    public class UpgradeData
    {
        /// <summary>
        /// Zero-based index into the Levels of its definition.
        /// </summary>
        public int Level;

        /// <summary>
        /// Seconds until the running upgrade ends; 0 when none runs.
        /// </summary>
        public float UpgradeTimeLeft;
    }
}
