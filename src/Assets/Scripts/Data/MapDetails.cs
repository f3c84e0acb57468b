/*
 * Links a map theme to its scene name, its background music and that music's volume.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Data
{
    [Serializable]
    public class MapDetails
    {
        public MapType Type;
        public string SceneName;
        public AudioClip BackMusic;
        public float BackMusicVolume;
    }
}
