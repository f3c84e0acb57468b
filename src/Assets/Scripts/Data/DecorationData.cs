using System;
using System.Collections.Generic;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Saved state of one decoration, at its library index.
    /// </summary>
    [Serializable]
    public class DecorationData
    {
        public bool Unlocked;

        /// <summary>
        /// One flag per colour variant; missing entries are locked.
        /// </summary>
        public List<bool> UnlockedColors = new List<bool>();

        /// <summary>
        /// Chosen colour variant; negative when none is stored.
        /// </summary>
        public int SelectedMaterial = -1;
    }
}
