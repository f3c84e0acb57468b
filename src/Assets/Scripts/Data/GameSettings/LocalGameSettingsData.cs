using System;

namespace Assets.Scripts.Data.GameSettings
{
    /// <summary>
    /// Settings kept on this device with the progress; none are stored yet.
    /// </summary>
    [Serializable]
    public class LocalGameSettingsData
    {
    }
}
