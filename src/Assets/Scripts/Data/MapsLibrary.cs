using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Data
{
    /// <summary>
    /// Library of maps; knows the map being played.
    /// </summary>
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
            for (int i = 0; i < Maps.Length; i++)
            {
                if (Maps[i].SceneName == sceneName)
                {
                    CurrentMap = Maps[i];
                    return;
                }
            }

            Debug.LogWarning("No map for scene " + sceneName + " in the maps library, using the first map.");
            CurrentMap = Maps[0];
        }
    }
}
