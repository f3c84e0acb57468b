using System;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Saved state of one tank, at its library index.
    /// </summary>
    [Serializable]
    public class TankData
    {
        public bool Unlocked;

        /// <summary>
        /// Zero-based index into the tank's Levels.
        /// </summary>
        public int Level;

        /// <summary>
        /// Seconds until the running upgrade ends; 0 when none runs.
        /// </summary>
        public float UpgradeTimeLeft;
    }
}
