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
        public List<bool> UnlockedColors = new List<bool>();    // per colour variant; missing ones are locked
        public int SelectedMaterial = -1;                       // negative when none is stored
    }
}
