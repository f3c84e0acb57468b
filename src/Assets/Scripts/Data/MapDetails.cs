using System;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// A playable map: its theme, its scene and its music.
    /// </summary>
    [Serializable]
    public class MapDetails
    {
        public MapType Type;
        public string SceneName;
        public AudioClip BackMusic;
        public float BackMusicVolume;
    }
}
