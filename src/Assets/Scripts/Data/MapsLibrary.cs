using System;
using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Data
{
    public class MapsLibrary : PersistentSingleton<MapsLibrary>
    {
        [SerializeField]
        private MapDetails[] Maps;

        public MapDetails CurrentMap { get; private set; }

        /// <summary>
        /// Makes the map of this scene current; an unknown scene falls back to the first map.
        /// </summary>
        public void SetupCurrentMap(string sceneName)
        {
            CurrentMap = Array.Find(Maps, m => m.SceneName == sceneName);
            if (CurrentMap == null)
            {
                Debug.LogWarning("No map for scene " + sceneName + " in the maps library, using the first map.");
                CurrentMap = Maps[0];
            }
        }
    }
}
