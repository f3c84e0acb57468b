using System;

namespace Assets.Scripts.Data.GameSettings
{
    // settings kept on this device with the progress; none yet
    [Serializable]
    public class LocalGameSettingsData
    {
    }
}
